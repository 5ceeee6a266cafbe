// Stand-in for EasyStorage, the Xbox 360 save-device library the game saves and loads through.
// The storage device is a folder on disk: its root is the folder named by the environment
// variable SPACESHOOTER_SAVES, else "SpaceShooter/Saves" under the user's local data folder, and
// each container is a subfolder of it.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public delegate void FileAction(Stream stream);

    public interface IAsyncSaveDevice
    {
        bool IsReady { get; }
        bool FileExists(string containerName, string fileName);
        void Load(string containerName, string fileName, FileAction loadAction);
        void SaveAsync(string containerName, string fileName, FileAction saveAction);
    }

    public enum Language
    {
        English,
    }

    public enum SaveDeviceEventResponse
    {
        Force,
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public static class EasyStorageSettings
    {
        /// <summary>
        /// The folder device shows no prompts, so there is no text to translate.
        /// </summary>
        public static void SetSupportedLanguages(params Language[] languages)
        {
        }
    }

    /// <summary>
    /// A save device on a folder. PromptForDevice asks for it and the next Update selects it and
    /// raises DeviceSelected, as the Xbox device selector answers on a later frame.
    /// </summary>
    public class SaveDevice : GameComponent, IAsyncSaveDevice
    {
        string root;
        bool prompted;
        // Saves run one after another off the game's thread; reads wait for the saves asked
        // before them, so they never see a half-written file.
        Task saving = Task.CompletedTask;

        public SaveDevice()
            : base(null)
        {
        }

        public event EventHandler DeviceSelected;

        // A folder is always there once chosen: the selector cannot be cancelled and the device
        // cannot be pulled, so these are never raised.
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled { add { } remove { } }
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected { add { } remove { } }

        public bool IsReady
        {
            get { return root != null; }
        }

        public void PromptForDevice()
        {
            prompted = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (prompted)
            {
                prompted = false;
                root = Environment.GetEnvironmentVariable("SPACESHOOTER_SAVES");
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SpaceShooter", "Saves");
                }

                if (DeviceSelected != null)
                {
                    DeviceSelected(this, EventArgs.Empty);
                }
            }
        }

        public bool FileExists(string containerName, string fileName)
        {
            saving.Wait();
            return File.Exists(Path.Combine(root, containerName, fileName));
        }

        public void Load(string containerName, string fileName, FileAction loadAction)
        {
            saving.Wait();
            using (Stream stream = File.OpenRead(Path.Combine(root, containerName, fileName)))
            {
                loadAction(stream);
            }
        }

        public void SaveAsync(string containerName, string fileName, FileAction saveAction)
        {
            string folder = Path.Combine(root, containerName);
            // A thread of its own, so that a read waiting for the save cannot run it itself.
            saving = saving.ContinueWith(previous => Save(folder, fileName, saveAction), CancellationToken.None, TaskContinuationOptions.LongRunning, TaskScheduler.Default);
        }

        /// <summary>
        /// The game never hears how a save ended, so a failure is only reported on the console.
        /// </summary>
        static void Save(string folder, string fileName, FileAction saveAction)
        {
            try
            {
                Directory.CreateDirectory(folder);
                using (Stream stream = File.Create(Path.Combine(folder, fileName)))
                {
                    saveAction(stream);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Saving " + fileName + " failed: " + e.Message);
            }
        }
    }

    /// <summary>
    /// The device shared by every player on the console; the only kind the game uses.
    /// </summary>
    public class SharedSaveDevice : SaveDevice
    {
    }
}
