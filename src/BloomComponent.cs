#region Using Declarations
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
#endregion

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// This component implements bloom postprocessing. It loads, updates, and draws all of the postprocessing effects.
    /// </summary>

    public class BloomComponent : DrawableGameComponent
    {
        SpriteBatch spriteBatch;
        Effect bloomExtractEffect;
        Effect bloomCombineEffect;
        Effect gaussianBlurEffect;
        /// <summary>
        /// Same size as the back buffer. renderTarget1 and renderTarget2 are half width and half
        /// height.
        /// </summary>
        RenderTarget2D sceneRenderTarget;
        RenderTarget2D sceneRenderTargetTwo;
        public RenderTarget2D renderTarget1;
        RenderTarget2D renderTarget2;

        BloomSettings settings = BloomSettings.PresetSettings[0];
        /// <summary>
        /// With FinalResult every pass applies its effect. With an earlier stage, the later passes
        /// copy without an effect.
        /// </summary>
        IntermediateBuffer showBuffer = IntermediateBuffer.FinalResult;

        // The processing steps of the pipeline, in order.

        public enum IntermediateBuffer
        {
            /// <summary>
            /// Members must stay in pipeline order, because DrawFullscreenQuad compares them with
            /// &lt;.
            /// </summary>
            PreBloom,
            BlurredHorizontally,
            BlurredBothWays,
            FinalResult,
        }

        public BloomSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        public IntermediateBuffer ShowBuffer
        {
            get { return showBuffer; }
            set { showBuffer = value; }
        }

        public BloomComponent(Game game) : base(game) { if (game == null) { throw new ArgumentNullException("game"); } }

        protected override void LoadContent() // Load Postprocessing effects and build render targets.
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            bloomExtractEffect = Game.Content.Load<Effect>("Shaders\\BloomExtract");
            bloomCombineEffect = Game.Content.Load<Effect>("Shaders\\BloomCombine");
            gaussianBlurEffect = Game.Content.Load<Effect>("Shaders\\GaussianBlur");
            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            int width = pp.BackBufferWidth;
            int height = pp.BackBufferHeight;
            SurfaceFormat surfaceFormat = pp.BackBufferFormat;
            // Matches the back buffer's format, depth and multisample count, so the scene can be
            // drawn here as it would be to the screen.
            sceneRenderTarget = new RenderTarget2D(GraphicsDevice, width, height, false, surfaceFormat, pp.DepthStencilFormat, pp.MultiSampleCount, RenderTargetUsage.DiscardContents);
            sceneRenderTargetTwo = new RenderTarget2D(GraphicsDevice, width, height, false, surfaceFormat, pp.DepthStencilFormat, pp.MultiSampleCount, RenderTargetUsage.DiscardContents);
            // For example, 1280x720 becomes 640x360, a quarter of the pixels. Blurring at this
            // size is cheaper and spreads wider.
            width /= 2; // We have to make one more set of 1/4 scale render targets set to DepthFormat.None.
            height /= 2;
            renderTarget1 = new RenderTarget2D(GraphicsDevice, width, height, false, surfaceFormat, DepthFormat.None);
            renderTarget2 = new RenderTarget2D(GraphicsDevice, width, height, false, surfaceFormat, DepthFormat.None);
        } // Unload resources when not being used. 
        /// <summary>
        /// Only the render targets are disposed here. The effects belong to Game.Content.
        /// </summary>
        protected override void UnloadContent()
        {
            sceneRenderTarget.Dispose();
            sceneRenderTargetTwo.Dispose();
            renderTarget1.Dispose();
            renderTarget2.Dispose();
        }
        /// <summary>
        /// Call before the scene is drawn. Draw runs only for visible components, so the scene is
        /// redirected only when Draw will consume it.
        /// </summary>
        public void BeginDraw() { if (Visible) { GraphicsDevice.SetRenderTarget(sceneRenderTarget); } } 
        // Anytime something needs to be drawn, begin the drawing process.

        public override void Draw(GameTime gameTime)
        {
            // Linear sampling should always be used when copying for rendertarget to render target post processing.
            GraphicsDevice.SamplerStates[1] = SamplerState.LinearClamp;
            // Pass 1: In this pass we Perform a high pass filter which removes low intensity pixels from post processing.
            bloomExtractEffect.Parameters["BloomThreshold"].SetValue(Settings.BloomThreshold);
            // Reads the scene captured after BeginDraw and writes it at half size into
            // renderTarget1.
            DrawFullscreenQuad(sceneRenderTarget, renderTarget1, bloomExtractEffect,

                IntermediateBuffer.PreBloom);
            // Pass 2: We Blur the image in the horizontal configuration using the Gaussian Blur effect.
            SetBlurEffectParameters(1.0f / (float)renderTarget1.Width, 0);
            // The step is one texel of the half-size target. At 640 wide that is 1/640 =
            // 0.0015625.
            DrawFullscreenQuad(renderTarget1, renderTarget2, gaussianBlurEffect, IntermediateBuffer.BlurredHorizontally);
            // Pass 3: We Blur the image in the vertical configuration using the Gaussian Blur effect.
            SetBlurEffectParameters(0, 1.0f / (float)renderTarget1.Height);
            // Writes back into renderTarget1, whose pass 1 contents are no longer needed.
            DrawFullscreenQuad(renderTarget2, renderTarget1, gaussianBlurEffect, IntermediateBuffer.BlurredBothWays);
            // Reset rendering.
            GraphicsDevice.SetRenderTarget(null);
            // Pass 4: We send all final imagery to the render target and draw it.
            EffectParameterCollection parameters = bloomCombineEffect.Parameters;
            parameters["BloomIntensity"].SetValue(Settings.BloomIntensity);
            parameters["BaseIntensity"].SetValue(Settings.BaseIntensity);
            parameters["BloomSaturation"].SetValue(Settings.BloomSaturation);
            parameters["BaseSaturation"].SetValue(Settings.BaseSaturation);
            // The scene target can be sampled only once it is no longer the render target, hence
            // the SetRenderTarget(null) above. Slot 1 uses the LinearClamp sampler set at the top
            // of Draw.
            GraphicsDevice.Textures[1] = sceneRenderTarget;

            Viewport viewport = GraphicsDevice.Viewport;
            // The half-size bloom is stretched over the whole viewport.
            DrawFullscreenQuad(renderTarget1, viewport.Width, viewport.Height, bloomCombineEffect, IntermediateBuffer.FinalResult);
        }

        void DrawFullscreenQuad(Texture2D texture, RenderTarget2D renderTarget, Effect effect, IntermediateBuffer currentBuffer)
        {
            GraphicsDevice.SetRenderTarget(renderTarget);
            DrawFullscreenQuad(texture, renderTarget.Width, renderTarget.Height, effect, currentBuffer);
        }

        void DrawFullscreenQuad(Texture2D texture, int width, int height, Effect effect, IntermediateBuffer currentBuffer)
        {
            // If this current buffer is before the active one in the post process pipeline, then skip the post process effect.
            if (showBuffer < currentBuffer) { effect = null; }
            // Opaque replaces the destination pixels. A null effect gives a plain copy.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, effect);
            spriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// The SampleWeights array in the shader must have an odd length. With an even length the
        /// last pair would index past the end. Index 0 is the centre tap, odd indices are positive
        /// taps and even indices are negative taps.
        /// </summary>
        void SetBlurEffectParameters(float dx, float dy)
        {
            // Look up the sample weight and offset effect parameters.
            EffectParameter weightsParameter, offsetsParameter;
            weightsParameter = gaussianBlurEffect.Parameters["SampleWeights"];
            offsetsParameter = gaussianBlurEffect.Parameters["SampleOffsets"];

            // Look up how many samples our gaussian blur effect supports.
            int sampleCount = weightsParameter.Elements.Count;

            // Create temp arrays for computing our filter settings.
            float[] sampleWeights = new float[sampleCount];
            Vector2[] sampleOffsets = new Vector2[sampleCount];

            // The first sample always has a zero offset.
            sampleWeights[0] = ComputeGaussian(0);
            sampleOffsets[0] = new Vector2(0);

            // Maintain a sum of all the weighting values.
            float totalWeights = sampleWeights[0];

            // Add pairs of additional sample taps, positioned along a line in both directions.
            for (int i = 0; i < sampleCount / 2; i++)
            {
                // Store weights for the positive and negative taps.
                float weight = ComputeGaussian(i + 1);

                // For example, 15 samples give 7 pairs, and the weights are summed twice per pair.
                sampleWeights[i * 2 + 1] = weight; sampleWeights[i * 2 + 2] = weight; totalWeights += weight * 2;

                // Cells that form the line. They are blended together to ouput the 
                // final image.
                float sampleOffset = i * 2 + 1.5f;

                // Taps sit at 1.5, 3.5, 5.5 texels and so on, which falls between texel pairs
                // under linear filtering.
                Vector2 delta = new Vector2(dx, dy) * sampleOffset;

                // Store texture coordinate offsets for the positive and negative taps.
                sampleOffsets[i * 2 + 1] = delta;
                sampleOffsets[i * 2 + 2] = -delta;
            }

            // Normalize the list of sample weightings so they will always add up to one.
            for (int i = 0; i < sampleWeights.Length; i++) { sampleWeights[i] /= totalWeights; }

            // Tell the effect about our new filter settings.
            weightsParameter.SetValue(sampleWeights);
            offsetsParameter.SetValue(sampleOffsets);
        }

        /// <summary>
        /// BlurAmount must be above zero, or this divides by zero. The constant factor cancels in
        /// the normalisation, so only the exp term shapes the blur.
        /// </summary>
        float ComputeGaussian(float n)
        {
            float theta = Settings.BlurAmount;
            return (float)((1.0 / Math.Sqrt(2 * Math.PI * theta)) *
                           Math.Exp(-(n * n) / (2 * theta * theta)));
        }
    }
}
