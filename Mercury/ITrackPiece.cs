/*
 * One track segment with a name, root and joint transforms for the cart, Mazel and cart camera, a
 * settable position and rotation, an audio clip, a primary animation length and animation
 * controls.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public interface ITrackPiece
    {
        string Name { get; }

        float PrimaryAnimationLength { get; }

        Transform RootTransform { get; }

        Transform CartJoint { get; }

        Transform MazelJoint { get; }

        Transform CartCameraJoint { get; }

        Vector3 Position { get; set; }

        Quaternion Rotation { get; set; }

        AudioClip AudioClip { get; }

        /// <summary>
        /// Takes a speed float, the same type as ITrackManager.AnimationSpeed.
        /// </summary>
        void PlayAnimations(float speed);

        void ResetAnimations();

        void StopAnimations();

        void Destroy();
    }
}
