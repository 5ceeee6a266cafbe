using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// Custom vertex structure used to draw particles.
    /// </summary>
    struct ParticleVertex
    {
        /// <summary>
        /// 36 bytes = Short2 4 + Vector3 12 + Vector3 12 + Color 4 + float 4. The offsets below
        /// must follow this field order and these sizes.
        /// </summary>
        public const int SizeInBytes = 36;
        public Short2 Corner;            // Which corner of the particle quad is this vertex? -1, -1 = bottom left, 1, -1 = bottom right, -1, 1 = top left, 1, 1 = top right
        public Vector3 Position;       // Position of the particle center, in world space
        public Vector3 Velocity;        // Vector indicating both the direction and speed the particle will be moving in, in world space
        public Color Random;           // Random points in 4D-space, we'll map these on to particle starting velocity and color, though its possible to use this to provide additional per-particle data
        public float Time;              // Time indicating where in the lifespan of the particle this vertex belongs

        /// <summary>
        /// Corner and Position share Position usage, told apart by index 0 and 1. Velocity is sent
        /// as Normal, Random as Color and Time as TextureCoordinate, and the shader inputs must use
        /// these semantics.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
            new VertexElement(0, VertexElementFormat.Short2, VertexElementUsage.Position, 0),
            new VertexElement(4, VertexElementFormat.Vector3,VertexElementUsage.Position, 1),
            
            new VertexElement(16, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
            new VertexElement(28, VertexElementFormat.Color, VertexElementUsage.Color, 0),
            new VertexElement(32, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 0)
        );

    }

}
