/*
 * Turns off the particle system's own emission and instead emits one particle per child object, at
 * that child's local position, once the start delay has passed. A child carrying a
 * UniqueParticleParam supplies its own particle values, and other children take the constant
 * values of the system's main module. Looping systems repeat the burst every 1/emissionRate
 * seconds; non-looping ones emit once.
 */
using UnityEngine;

namespace Wizard
{
	[RequireComponent (typeof(ParticleSystem))]
	public class SharedParticleEmitter : MonoBehaviour
	{
		private ParticleSystem m_ParticleSystem;
		private float m_Timer;
		/// <summary>
		/// Seconds between bursts of a looping system; replaced from the emission rate in Start.
		/// </summary>
		private float m_EmissionFrequency = 1.0f;
		
		void Start()
		{
			m_ParticleSystem = gameObject.GetComponent<ParticleSystem> ();
			if( null == m_ParticleSystem )
			{
				Object.Destroy( this );
				return;
			}
			m_ParticleSystem.enableEmission = false;
			m_Timer = m_ParticleSystem.main.startDelay.constant;
			// For example, an emission rate of 4 gives a burst every 0.25 seconds; a rate of 0
			// gives infinity, so the burst never repeats.
			m_EmissionFrequency = 1 / m_ParticleSystem.emissionRate;
		}
		
		// A replayed effect bursts again after its start delay. The first enable comes before
		// Start, which sets the timer itself.
		void OnEnable()
		{
			if( null != m_ParticleSystem )
			{
				m_Timer = m_ParticleSystem.main.startDelay.constant;
			}
		}
		
		void Update()
		{
			// The frame time is subtracted before the test, so the burst fires on the first frame
			// the timer reaches zero or less.
			if( ( m_Timer -= Time.deltaTime ) > 0 )
			{
				return;
			}
			
			var main = m_ParticleSystem.main;
			for( int i = 0 ; i < gameObject.transform.childCount ; ++i )
			{
				GameObject particleImage = gameObject.transform.GetChild( i ).gameObject;
				var param = particleImage.GetComponent<UniqueParticleParam>();
				ParticleSystem.Particle p = new ParticleSystem.Particle();
				if( null != param )
				{
					p.angularVelocity = param.angularVelocity;
					p.axisOfRotation = param.axisOfRotation;
					p.startColor = param.color;
					p.remainingLifetime = param.lifeTime;
					p.position = particleImage.transform.localPosition;
					p.randomSeed = param.randomSeed;
					p.rotation = param.rotation;
					p.startSize = param.size;
					p.startLifetime = param.startLifeTime;
					p.velocity = param.velocity;
				}
				else 
				{
					//位置と向きはプレハブからもらう
					p.position = particleImage.transform.localPosition;
					// Only the constant value of each main-module curve is used, so random or
					// curve settings are ignored here.
					p.rotation = main.startRotation.constant;
					//色はエミッターから
					p.startColor = main.startColor.color;
					//共通情報
					p.startLifetime = main.startLifetime.constant;
					p.startSize = main.startSize.constant;
					p.remainingLifetime = main.startLifetime.constant;
				}
				
				//発生
				m_ParticleSystem.Emit( p );
			}

			//繰り返しならば再設定
			if( true == main.loop )
			{
				m_Timer = m_EmissionFrequency;
			}
			else
			{
				// Infinity blocks further bursts until OnEnable resets the timer.
				m_Timer = float.PositiveInfinity;
			}
		}
	}
}
