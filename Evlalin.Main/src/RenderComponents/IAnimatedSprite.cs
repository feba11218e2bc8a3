/*
 * Animated sprite that plays one or more named animations; the loop argument defaults to null
 * rather than false.
 */
using System;

using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main.RenderComponents
{
	public interface IAnimatedSprite
	{
		bool IsAnimationFinished{ get; }

		void Play(String animation, bool? loop = null);
		void Play(String[] animationList, bool? loop = null);
	}
}
