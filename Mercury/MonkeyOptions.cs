/*
 * Data shapes for monkey appearance options and for a habitat layout. The layout is saved as a
 * list of flattened transforms plus a flag. PlacementsContainer builds that list from live
 * placeable items, whose transforms are read on the spot, followed by ready-made misfit-toy
 * placements. PlacementSerializable stores position, rotation and scale as nine separate floats.
 * Its getters rebuild those floats into Unity vectors and a quaternion.
 */
using System.Collections.Generic;
using QuaviTix;
using UnityEngine;
using Color = QuaviTix.Color;

namespace Imagine.Mercury
{
    public class MonkeyOptions
    {
        public List<SkinColorOption> SkinColorOptions { get; set; }
        /// <summary>
        /// Because of the alias at the top, Color here means QuaviTix.Color, not UnityEngine.Color.
        /// </summary>
        public List<Color> FurColorOptions { get; set; }
    }


    public class SkinColorOption
    {
        public string TextureName { get; set; }
        /// <summary>
        /// Uses the shared QuaviTix Color, not UnityEngine's.
        /// </summary>
        public Color Color { get; set; }
    }


    public class PlacementsContainer
    {
        public List<PlacementSerializable> Placements { get; set; }
        public bool BananapultPurchased { get; set; }

        /// <summary>
        /// Leaves Placements null and BananapultPurchased false.
        /// </summary>
        public PlacementsContainer() { }

        public PlacementsContainer(JungleHabitat.HabitatPlaceableItem[] placeableItems,
                                   bool bananapultPurchased,
                                   PlacementSerializable[] misfitToys)
        {
            // Capacity is the total of both inputs. Either array being null throws here.
            Placements = new List<PlacementSerializable>(placeableItems.Length + misfitToys.Length);

            for (var i = 0; i < placeableItems.Length; ++i)
            {
                // PrefabName and PlaceableType both get the enum's name, so the two fields hold
                // the same string for these items.
                Placements.Add(new PlacementSerializable(placeableItems[i].PlaceableType.ToString(),
                                                         placeableItems[i].PlaceableType.ToString(),
                                                         placeableItems[i].GameObject.transform));
            }

            // The index continues past the placeable items, so subtracting their count walks
            // misfitToys from 0. With 2 items and 3 toys, i runs 2 to 4 and reads toys 0 to 2.
            for (var i = placeableItems.Length; i < placeableItems.Length + misfitToys.Length; ++i)
            {
                Placements.Add(misfitToys[i - placeableItems.Length]);
            }

            BananapultPurchased = bananapultPurchased;
        }
    }


    public class PlacementSerializable
    {
        public string PrefabName { get; set; }
        public string PlaceableType { get; set; }

        public float PositionX { get; set; }
        public float PositionY { get; set; }
        public float PositionZ { get; set; }

        public float RotationX { get; set; }
        public float RotationY { get; set; }
        public float RotationZ { get; set; }

        public float ScaleX { get; set; }
        public float ScaleY { get; set; }
        public float ScaleZ { get; set; }

        public PlacementSerializable() { }

        /// <summary>
        /// Stores world position and world Euler angles, but the scale stored is local scale.
        /// </summary>
        public PlacementSerializable(string prefabName, string placeableType, Transform transform)
        {
            PrefabName = prefabName;
            PlaceableType = placeableType;
            PositionX = transform.position.x;
            PositionY = transform.position.y;
            PositionZ = transform.position.z;
            RotationX = transform.eulerAngles.x;
            RotationY = transform.eulerAngles.y;
            RotationZ = transform.eulerAngles.z;
            ScaleX = transform.localScale.x;
            ScaleY = transform.localScale.y;
            ScaleZ = transform.localScale.z;
        }

        public Vector3 GetPosition()
        {
            return new Vector3(PositionX, PositionY, PositionZ);
        }

        public Quaternion GetRotation()
        {
            // Turns the stored Euler angles, in degrees, back into a rotation.
            return Quaternion.Euler(RotationX, RotationY, RotationZ);
        }

        public Vector3 GetScale()
        {
            return new Vector3(ScaleX, ScaleY, ScaleZ);
        }
    }
}
