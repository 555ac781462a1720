/*
 * Empty subclasses that give EffectMgr distinct types to request, such as
 * SetEffect<GlassBreakEffect>; their behaviour comes from their base classes.
 */
using UnityEngine;

public class JointBreakEffect : ParticleSystemEffect
{

}
public class GlassBreakEffect : ParticleSystemEffect
{

}
public class SmokeEffect : ParticleSystemEffect
{

}

public class BombEffect : ParticleSystemEffect
{

}
public class TankFireEffect : EffectBase
{
}
public class BulletHitEffect : ParticleSystemEffect
{
}

public class HitEffect : EffectBase
{
}
