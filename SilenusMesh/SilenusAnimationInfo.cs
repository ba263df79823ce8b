/*
 * Data model for an animation: canvas size, frame rate, bitmap instances packed into sprite
 * atlases, sounds, and the list of frames. Each frame lists FrameInstances that place a
 * RasterInstance by InstanceIndex with translation, scale, rotation, masking and a colour.
 * AllRelatedFiles derives the set of extra files the animation depends on from the atlas and sound
 * paths.
 */
using System.Collections.Generic;
using System.Linq;

namespace SilenusMesh
{
    /// <summary>
    /// We use this class to deserialize the info.json silenus
    /// </summary>
    public class SilenusAnimationInfo
    {
        public int Width;
        public int Height;
        public double FrameRate;
        public List<RasterInstance> Instances;
        public List<SpriteAtlas> SpriteAtlases;
        public List<Sound> Sounds;
        public List<Frame> Frames;
        /// <summary>
        /// Example: atlas paths "a.png", "a.png" and null, plus one sound "s.wav", yield "a.png",
        /// "s.ogg", "s.mp3". A null atlas or sound list adds nothing, and null atlas paths are
        /// dropped.
        /// </summary>
        public IEnumerable<string> AllRelatedFiles
        {
            get
            {
                var spriteAtlasPaths = SpriteAtlases != null ?
                    SpriteAtlases.Select(atlas => atlas.Path)
                    .Where(path => path != null)
                    .Distinct() :
                    new string[] { };

                var soundPaths = Sounds != null ?
                    Sounds.SelectMany(x => new[] { x.Path.Replace(".wav", ".ogg"), x.Path.Replace(".wav", ".mp3") }) :
                    new string[] { };


                // Union also removes duplicates, so that unchanged sound path appears once.
                return spriteAtlasPaths.Union(soundPaths);
            }
        }
    }
    public class SpriteAtlas
    {
        public string Path;
        public int Width;
        public int Height;
    }
    public class Sound
    {
        public Sound(InstanceType type, string path, int startFrame, int endFrame, int duration)
        {
            StartFrame = startFrame;
            EndFrame = endFrame;
            Duration = duration;
            Type = type;
            Path = path;
        }

        public InstanceType Type;
        public string Path;
        public int StartFrame;
        public int EndFrame;
        public int Duration;
    }
    public class RasterInstance
    {
        public int Atlas;
        public int Width;
        public int Height;
        /// <summary>
        /// X and Y locate the bitmap's top left corner in the atlas with y growing downward;
        /// TextureAtlasUVCalculator flips Y when turning them into UVs.
        /// </summary>
        public int X;
        public int Y;

        /// <summary>
        /// For deserialization
        /// </summary>
        public RasterInstance() { }

        /// <summary>
        /// For ourselves
        /// </summary>
        public RasterInstance(InstanceType type, string path, int atlas, int width, int height, int xoffset, int yoffset)
        {
            Type = type;
            Path = path;
            Atlas = atlas;
            Width = width;
            Height = height;
            X = xoffset;
            Y = yoffset;
        }

        public InstanceType Type { get; set; }
        public string Path { get; set; }
    }

    public class Frame
    {
        /// <summary>
        /// The reference is readonly, but the list itself is the caller's and can still be changed.
        /// </summary>
        public readonly List<FrameInstance> Instances;

        public Frame(List<FrameInstance> instances)
        {
            Instances = instances;
        }
    }

    public class FrameInstance
    {
        /// <summary>
        /// Radians, clockwise on screen, as VertexCalculator applies it around the translated
        /// corner.
        /// </summary>
        public double Rotation;
        /// <summary>
        /// Index into the instance list and into the UV rect array built from it, which
        /// UVCalculator reads with this value.
        /// </summary>
        public int InstanceIndex;
        /// <summary>
        /// Index 0 is x and index 1 is y for both Translate and Scale; a negative Scale[1] marks a
        /// vertical flip.
        /// </summary>
        public List<double> Translate;
        public List<double> Scale;
        public bool Mask;
        public bool Masked;
        public List<int> Masks;
        public ColorManipulation Color;

        public FrameInstance() { }

        public FrameInstance(double rotation, int instanceIndex, double[] translate, double[] scale, bool mask, bool masked, int[] masks, ColorManipulation color)
        {
            Rotation = rotation;
            InstanceIndex = instanceIndex;
            // ToList copies each array, so later changes to the arguments do not reach this
            // instance; a null array throws ArgumentNullException.
            Translate = translate.ToList();
            Scale = scale.ToList();
            Mask = mask;
            Masked = masked;
            Masks = masks.ToList();
            Color = color;
        }
    }

    /// <summary>
    /// VertexColorizer uses only the four multipliers, as the vertex colour's red, green, blue and
    /// alpha.
    /// </summary>
    public struct ColorManipulation
    {
        public byte AlphaMultiplier;
        public byte RedMultiplier;
        public byte GreenMultiplier;
        public byte BlueMultiplier;
        public byte AlphaOffset;
        public byte RedOffset;
        public byte GreenOffset;
        public byte BlueOffset;

        public ColorManipulation(byte alphaMultiplier, byte redMultiplier, byte greenMultiplier, byte blueMultiplier,
            byte alphaOffset, byte redOffset, byte greenOffset, byte blueOffset)
        {
            AlphaMultiplier = alphaMultiplier;
            RedMultiplier = redMultiplier;
            GreenMultiplier = greenMultiplier;
            BlueMultiplier = blueMultiplier;
            AlphaOffset = alphaOffset;
            RedOffset = redOffset;
            GreenOffset = greenOffset;
            BlueOffset = blueOffset;
        }
    }
}
