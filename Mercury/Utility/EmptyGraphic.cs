/*
 * A UI Graphic whose vertex fill step adds no vertices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Imagine.Mercury.Utility 
{
	public class EmptyGraphic : Graphic
	{
		protected override void OnFillVBO(List<UIVertex> vbo)
		{
		}
	}
}
