/*
 * Converts a SilenusAnimationInfo into one mesh per frame, plus lists of its sound and
 * sprite-atlas paths. The constructor first derives atlas UV rectangles from all instances. Then,
 * for each frame and each instance placed in it, it computes vertices, clips them to the sprite
 * bounds and builds a SubMesh of vertices, UVs, colors and triangles from the clipped points. Each
 * frame's sub-meshes are added in instance order to one SilenusAnimationFrameMesh. Dispose only
 * empties the three lists.
 */
using System;
using System.Collections.Generic;
using QuaviTix;

namespace SilenusMesh
{
    public class AnimationMeshData : IDisposable
    {
        public readonly List<SilenusAnimationFrameMesh> Frames;
        public readonly List<string> AudioFiles;
        public readonly List<string> SpriteAtlases;

        public AnimationMeshData(SilenusAnimationInfo info)
        {
            Frames = new List<SilenusAnimationFrameMesh>();
            AudioFiles = new List<string>();
            SpriteAtlases = new List<string>();

            // Atlas size comes from the first sprite atlas only. With no atlases, both dimensions
            // are 0, and that is what the UV calculator receives.
            var textureAtlasWidth = info.SpriteAtlases != null && info.SpriteAtlases.Count > 0 ? info.SpriteAtlases[0].Width : 0;
            var textureAtlasHeight = info.SpriteAtlases != null && info.SpriteAtlases.Count > 0 ? info.SpriteAtlases[0].Height : 0;

            // These need to be initialized before entering the loop
            var uvCalculator = new TextureAtlasUVCalculator(info.Instances, textureAtlasWidth, textureAtlasHeight);
            var textureAtlas = uvCalculator.GetTextureAtlasUVRects();

            if (info.Sounds != null)
            {
                foreach (var sound in info.Sounds)
                    AudioFiles.Add(sound.Path);
            }

            if (info.SpriteAtlases != null)
            {
                foreach (var spriteAtlas in info.SpriteAtlases)
                    SpriteAtlases.Add(spriteAtlas.Path);
            }

            // Initialize mesh lists
            Frames = new List<SilenusAnimationFrameMesh>();

            // Initialize Calculators
            var vertexCalculator = new VertexCalculator();
            var uvMapper = new UVCalculator(textureAtlas);
            var vertexColorizer = new VertexColorizer();

            // Holds a bound for all subobjects to be clipped to. The origin is the upper left most point for the rectangular bounds.
            var spriteBounds = new Rect(0, -1 * info.Height, info.Width, info.Height);

            // Build frames
            for (int indexCounter = 0; indexCounter < info.Frames.Count; indexCounter++)
            {
                var frame = info.Frames[indexCounter];
                var incompleteFrameMesh = new SilenusAnimationFrameMesh(info.Width);

                for (int ii = 0; ii < frame.Instances.Count; ii++)
                {
                    // Get the instance we are currently working with
                    var frameInstance = frame.Instances[ii];
                    // InstanceIndex points into the animation-wide instance list, so several
                    // frames can reuse one raster instance.
                    var rasterInstance = info.Instances[frameInstance.InstanceIndex];

                    // Get the points for the instance we are working with.
                    Rect boundingRect;
                    Point instanceOrigin;
                    var instancePoints = vertexCalculator.GetFrameInstanceVertices(frameInstance, rasterInstance, out boundingRect, out instanceOrigin);

                    // Clip the instance to the sprite bounds
                    var clipper = new Triangulator(instancePoints, spriteBounds, frameInstance, rasterInstance);

                    // The same cleaned points feed the UV, color and SubMesh vertex arrays. This
                    // keeps those arrays parallel and index-aligned with the triangles.
                    var cleanPoints = clipper.GetCleanedVertices();
                    var incompleteSubMesh = new SubMesh(cleanPoints,
                        uvMapper.GetFrameInstanceUV(frameInstance, rasterInstance, cleanPoints, boundingRect, instanceOrigin),
                        vertexColorizer.GetColors(frameInstance, rasterInstance, cleanPoints),
                        clipper.Triangulate());

                    // The order of addition fixes the vertex offsets that GetTris later adds to
                    // each sub-mesh's indices.
                    incompleteFrameMesh.AddSubMesh(incompleteSubMesh);
                }

                Frames.Add(incompleteFrameMesh);
            }
        }

        /// <summary>
        /// The lists are readonly, so after Dispose the object holds empty lists rather than nulls.
        /// </summary>
        public void Dispose()
        {
            if (Frames != null)
                Frames.Clear();
            if (AudioFiles != null)
                AudioFiles.Clear();
            if (SpriteAtlases != null)
                SpriteAtlases.Clear();
        }


    }
}
