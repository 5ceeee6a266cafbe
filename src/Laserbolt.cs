/*
 * Keeps a fixed pool of 70 laser bolts that share one model. setup_and_fire claims the next slot
 * in turn. Each bolt_manager.update call steps its bolt forward and turns it toward the camera,
 * and draw renders every alive bolt. load_and_assign_effects has to run first, because it creates
 * the 70 bolt_manager objects and caches the effect parameters; until then the array holds only
 * nulls.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Honor_in_Vengeance_II
{
    public class Laserbolt
    {
        public Random random_number = new Random();
        /// <summary>
        /// Reused for every bolt in draw: slot 0 gets the world matrix and slot 1 gets world times
        /// view times projection, and the pair goes to the shader's world_matrices parameter.
        /// </summary>
        Matrix[] shader_matrices_combined = new Matrix[2];

        private Model core;
 
        /// <summary>
        /// Holds the state of one pooled bolt; it moves in update and is drawn by draw only while
        /// alive.
        /// </summary>
        public class bolt_manager
        {
            public Matrix world_matrix = Matrix.Identity;
            public Color color = Color.CornflowerBlue;
            public Vector3 center_to_viewer;
            public Vector3 work_vector;
            public Vector3 direction;
            public bool alive;
            public float bolt_speed;
            public float distance_travelled_squared;
            public bool first_frame;
            public bool playersBolt;
            public bool enemysBolt;
            public bool allysBolt;

            public Vector3 start_position;

            public void update(Vector3 cameraPosition)
            {
                if (alive)
                {
                    // Distance is measured from start_position to the current translation and kept
                    // squared, so no square root is needed; once it reaches the limit the bolt is
                    // marked dead.
                    distance_travelled_squared = Vector3.DistanceSquared(start_position, world_matrix.Translation);
                    
                    if (distance_travelled_squared < 4.000025E+10f)
                    {
                        first_frame = false;

                        if (!first_frame)
                        {
                            // Moves the translation row by direction times bolt_speed on each
                            // update call, so bolt_speed is a distance per call; for example,
                            // direction (0,0,-1) and speed 50 lower M43 by 50.
                            world_matrix.M41 += direction.X * bolt_speed;
                            world_matrix.M42 += direction.Y * bolt_speed;
                            world_matrix.M43 += direction.Z * bolt_speed;
                        }
                    }
                    else
                    {
                        alive = false;
                    }
                    
                    if (first_frame)
                    {
                        first_frame = false;
                    }

                    // Crossing the travel direction with the unit vector from camera to bolt gives
                    // an Up axis perpendicular to both. This keeps the bolt's face turned toward
                    // the viewer while it still points along its path.
                    work_vector  =  world_matrix.Translation - cameraPosition;
                    work_vector.Normalize();
  
                    world_matrix.Forward   = direction;
                    world_matrix.Up        = Vector3.Normalize(Vector3.Cross(world_matrix.Forward,work_vector));
                    world_matrix.Right     = Vector3.Normalize(Vector3.Cross(world_matrix.Forward,world_matrix.Up));
  
                    center_to_viewer       = world_matrix.Up;
  
                }
            }
            
        }

        public bolt_manager[] bolt = new bolt_manager[70];
        public bool any_to_draw;

        /// <summary>
        /// Index of the last slot used. It is advanced before use, so the first bolt fired goes to
        /// slot 1, and slot 0 is reached only after wrapping from 69.
        /// </summary>
        public int whichbolt = 0;
        public int i;
        public float fuzzmaker = 0.05f;

        public void setup_and_fire(Vector3 fstart, Vector3 fDirection, Color fcolor, float speed, bool fromPlayer, bool fromEnemy, bool fromAlly)
        {
            // Slots are reused in turn whether or not their bolt is still alive, so with 70 bolts
            // in flight the 71st replaces the oldest.
            whichbolt++;
            if (whichbolt == 70)
            {
                whichbolt = 0;
            }

            bolt[whichbolt].start_position = fstart;
            bolt[whichbolt].bolt_speed = speed;
            bolt[whichbolt].color = fcolor;

            bolt[whichbolt].alive = true;
            bolt[whichbolt].first_frame = true;

            //player lasers assigned as player type
            if (fromPlayer)
            {
                // Exactly one flag ends up true. fromPlayer wins over fromEnemy, and when both are
                // false the bolt counts as an ally's whatever fromAlly holds.
                bolt[whichbolt].playersBolt = true;
                bolt[whichbolt].enemysBolt = false;
                bolt[whichbolt].allysBolt = false;
            }
            //enemy lasers assigned as enemy type
            else if (fromEnemy)
            {
                bolt[whichbolt].enemysBolt = true;
                bolt[whichbolt].playersBolt = false;
                bolt[whichbolt].allysBolt = false;
            }
            //ally lasers assigned as ally type
            else
            {
                bolt[whichbolt].allysBolt = true;
                bolt[whichbolt].playersBolt = false;
                bolt[whichbolt].enemysBolt = false;
            }

            bolt[whichbolt].direction = fDirection;

            // Resetting to identity drops the orientation left by the slot's previous bolt before
            // the start point is set as the translation.
            bolt[whichbolt].world_matrix = Matrix.Identity;
            bolt[whichbolt].world_matrix.Translation = fstart;

            // Normalized after copying, so the step length in update comes from speed alone and
            // not from the length of fDirection.
            bolt[whichbolt].direction.Normalize();
        }

        EffectParameter  effect_center_to_viewer;
        EffectParameter  effect_color;
        EffectParameter  effect_matrices_combined;
        EffectTechnique  effect_technique;

        public void load_and_assign_effects(ContentManager content, Model incomingModel, Effect effect)
        {

            // Every part of every mesh is given the shared effect, and the parameters used by draw
            // are then looked up by name in that same effect.
            core = incomingModel;
            foreach(ModelMesh mesh in core.Meshes)
            {
                foreach(ModelMeshPart partt in mesh.MeshParts)
                {
                    partt.Effect = effect;
                }
            }

            effect_color                                = effect.Parameters["laser_bolt_color"];
            effect_center_to_viewer                     = effect.Parameters["center_to_viewer"];
            effect_technique                            = effect.Techniques["laserbolt_technique"];
            effect_matrices_combined = effect.Parameters["world_matrices"];

            // Creates all 70 bolt objects; draw and setup_and_fire index them without null checks.
            for(int c=0; c<70; c++)
            {
                bolt[c]                                 = new bolt_manager();
                bolt[c].world_matrix                    = Matrix.Identity;
                
            }

            
        }

        public void draw(Matrix view, Matrix projection, GraphicsDevice gd, Effect effect)
        {
            // A first pass stops at the first alive bolt, so with none alive no technique or
            // buffers are set.
            any_to_draw = false;

            for (i = 0; i < 70; i++)
            {
                if (bolt[i].alive == true)
                {
                    any_to_draw = true;
                    break;
                }
            }

            if (any_to_draw == true)
            {
                effect.CurrentTechnique = effect_technique;

                ModelMesh mesh = core.Meshes[0];

                gd.SetVertexBuffer(mesh.MeshParts[0].VertexBuffer);

                gd.Indices = mesh.MeshParts[0].IndexBuffer;

                for (i = 0; i < 70; i++)
                {
                    if (bolt[i].alive == true)
                    {
                        shader_matrices_combined[0] = bolt[i].world_matrix;
                        shader_matrices_combined[1] = bolt[i].world_matrix * view * projection;

                        effect_matrices_combined.SetValue(shader_matrices_combined);
                        effect_color.SetValue(bolt[i].color.ToVector4());
                        effect_center_to_viewer.SetValue(bolt[i].center_to_viewer);

                        // The pass is applied per bolt so the values just set reach this draw
                        // call. Those values go through parameters cached from
                        // load_and_assign_effects' effect, while the pass comes from draw's effect
                        // argument.
                        effect.CurrentTechnique.Passes[0].Apply();

                        gd.DrawIndexedPrimitives
                        (
                            PrimitiveType.TriangleList,
                            0,
                            0,
                            mesh.MeshParts[0].NumVertices,
                            mesh.MeshParts[0].StartIndex,
                            mesh.MeshParts[0].PrimitiveCount
                        );
                    }
                }
            }
        }
    }
}
