/*
 * Adds an extension that tests whether a component is of type T.
 */
using System;
using UnityEngine;

namespace DG.Tweening

{
	public static class DOTweenAnimationExtensions
	{
		public static Boolean IsSameOrSubclassOf<T>(this Component t)
		{
			return t is T;
		}
	}
}
