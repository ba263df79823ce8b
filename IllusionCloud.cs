/*
 * Declares an empty MonoBehaviour component that adds no fields or behavior.
 */
using UnityEngine;
using Zenject;

public class IllusionCloud : MonoBehaviour
{
}
