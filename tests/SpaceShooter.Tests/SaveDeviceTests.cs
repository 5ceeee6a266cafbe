using System;
using System.IO;
using EasyStorage;
using Microsoft.Xna.Framework;
using Xunit;

namespace SpaceShooter.Tests
{
    public class SaveDeviceTests : IDisposable
    {
        readonly string root = Path.Combine(Path.GetTempPath(), "saves-" + Guid.NewGuid());

        public SaveDeviceTests()
        {
            Environment.SetEnvironmentVariable("SPACESHOOTER_SAVES", root);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("SPACESHOOTER_SAVES", null);
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TheDeviceIsReportedOnTheUpdateAfterThePrompt()
        {
            // Game1 attaches its handler only after PromptForDevice returns.
            SharedSaveDevice device = new SharedSaveDevice();
            device.PromptForDevice();
            object selected = null;
            device.DeviceSelected += (s, e) => selected = s;
            Assert.False(device.IsReady);

            device.Update(new GameTime());
            Assert.Same(device, selected);
            Assert.True(device.IsReady);
        }

        [Fact]
        public void ASaveRunsOffTheCallersThreadIntoTheContainerFolderAndReadsBack()
        {
            SharedSaveDevice device = new SharedSaveDevice();
            device.PromptForDevice();
            device.Update(new GameTime());

            int savingThread = Environment.CurrentManagedThreadId;
            device.SaveAsync("Container", "Slot", stream =>
            {
                savingThread = Environment.CurrentManagedThreadId;
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.WriteLine(3);
                }
            });

            string line = null;
            Assert.True(device.FileExists("Container", "Slot"));
            device.Load("Container", "Slot", stream => line = new StreamReader(stream).ReadLine());
            Assert.Equal("3", line);
            Assert.NotEqual(Environment.CurrentManagedThreadId, savingThread);
            Assert.Equal("3" + Environment.NewLine, File.ReadAllText(Path.Combine(root, "Container", "Slot")));
        }
    }
}
