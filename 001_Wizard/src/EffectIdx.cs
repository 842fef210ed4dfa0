/*
 * Empty MonoBehaviour base class that effect components such as EffectBattle derive from.
 */
using UnityEngine;

public class EffectIdx : MonoBehaviour
{

}
