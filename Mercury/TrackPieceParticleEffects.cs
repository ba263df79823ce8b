/*
 * Track piece that plays three groups of particle systems at fixed points in its primary
 * animation. Start first runs the base Start, then gathers the ParticleSystems under each of the
 * three effect nodes. It then adds animation events at 0.2, 0.9 and 2 seconds to the primary clip.
 * Unity dispatches those events by name to the three Fire methods.
 */
using UnityEngine;

namespace Imagine.Mercury
{
	public class TrackPieceParticleEffects : MazelCoasterTrackPiece
	{
		public GameObject EffectNode1;
		public GameObject EffectNode2;
		public GameObject EffectNode3;

		private ParticleSystem[] Effects1;
		private ParticleSystem[] Effects2;
		private ParticleSystem[] Effects3;

        public override void Start()
		{
			base.Start();
			Effects1 = EffectNode1.GetComponentsInChildren<ParticleSystem>();
			Effects2 = EffectNode2.GetComponentsInChildren<ParticleSystem>();
			Effects3 = EffectNode3.GetComponentsInChildren<ParticleSystem>();

			var theAnimClip = new AnimationEvent();
			var theAnimClip2 = new AnimationEvent();
			var theAnimClip3 = new AnimationEvent();
           	
			theAnimClip.time = 0.2f;
			theAnimClip2.time = 0.9f;
			theAnimClip3.time = 2f;

			theAnimClip.functionName = "FireParticleEffect1";
			theAnimClip2.functionName = "FireParticleEffect2";
			theAnimClip3.functionName = "FireParticleEffect3";

			_primaryAnimation.clip.AddEvent(theAnimClip);
			_primaryAnimation.clip.AddEvent(theAnimClip2);
			_primaryAnimation.clip.AddEvent(theAnimClip3);
		}

		/// <summary>
		/// Invoked by name from the animation event added in Start, so renaming it requires
		/// updating functionName there.
		/// </summary>
		void FireParticleEffect1()
		{
			for (int cnt = 0; cnt < Effects1.Length; cnt++)
			{
				Effects1[cnt].Play();
			}
		}

		void FireParticleEffect2()
		{
			for (int cnt = 0; cnt < Effects2.Length; cnt++)
			{
				Effects2[cnt].Play();
			}
		}

		void FireParticleEffect3()
		{
			for (int cnt = 0; cnt < Effects3.Length; cnt++)
			{
				Effects3[cnt].Play();
			}
		}
	}
}
