/*
 * A marker PropertyAttribute with no members or logic of its own.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{

}
