/*
 * Lays out the characters of a label along an AnimationCurve. Init spreads the character indices
 * evenly over curve time 0 to 1. GetTargetCharacterHeight turns the curve value at a character
 * into a vertical offset, and SetTargetCharacterRotation tilts each character's quad to follow the
 * curve's slope. Init must run before either of the other two methods, because both read the
 * interval it stores.
 */
using UnityEngine;

public class UICurveLabel : MonoBehaviour
{
    [SerializeField] private int _magnificationHeight;
    [SerializeField] private AnimationCurve _animationCurve;
    private const float HALF_CHARACTER=0.5f;
    private float _timeIntervalCharacter;
    
    public void Init( string text )
    {
        if( text.Length <= 1 )
        {
            _timeIntervalCharacter = 0f;
        }
        else
        {
            // Maps the first character to time 0 and the last to time 1. For five characters the
            // interval is 0.25, so index 4 evaluates at 1.0. With one or zero characters, every
            // index evaluates at time 0.
            _timeIntervalCharacter = 1f / ( text.Length - 1 );
        }
    }

    public float GetTargetCharacterHeight( int inIndex )
    {
        // The result is the curve value scaled by the height and then negated, so a curve value of
        // 0.5 with height 20 yields -10.
        return _animationCurve.Evaluate( inIndex * _timeIntervalCharacter ) * -_magnificationHeight;
    }

    private float GetTargetCharacterAnimationCurveValue( float inTime )
    {
        return _animationCurve.Evaluate( inTime * _timeIntervalCharacter );
    }

    /// <summary>
    /// Reads the quad's opposite corners through the ref parameters without changing them. Returns
    /// the four corners rotated about their midpoint by the slope angle, measured in curve space
    /// with time as x and curve value as y.
    /// </summary>
    public Vector2[] SetTargetCharacterRotation( int inIndex, ref float v0x, ref float v0y, ref float v1x, ref float v1y )
    {
        Vector2 from;
        Vector2 to;

        // The first character has nothing half a step before it, so its slope is sampled forward
        // from time 0. Every other character is sampled from half a character back up to itself.
        // With an interval of 0 both points coincide, and Atan2 of the zero vector gives 0, so the
        // quad is not rotated.
        if( inIndex == 0 )
        {
            from.x = 0.0f;
            from.y = GetTargetCharacterAnimationCurveValue( 0f );
            to.x = ( inIndex + HALF_CHARACTER ) * _timeIntervalCharacter;
            to.y = GetTargetCharacterAnimationCurveValue( inIndex + HALF_CHARACTER );
        }
        else
        {
            from.x = ( inIndex - HALF_CHARACTER ) * _timeIntervalCharacter;
            from.y = GetTargetCharacterAnimationCurveValue( inIndex - HALF_CHARACTER );

            to.x = inIndex * _timeIntervalCharacter;
            to.y = GetTargetCharacterAnimationCurveValue( inIndex );
        }

        var dif = to - from;

        float rad = Mathf.Atan2( dif.y, dif.x );
        float sinx = Mathf.Sin( rad );
        float cosx = Mathf.Cos( rad );

        Vector2 r;
        r.x = ( v1x + v0x ) / 2.0f;
        r.y = ( v1y + v0y ) / 2.0f;

        Vector2[] target = new Vector2[ 4 ];
        target[ 0 ].x = v0x;
        target[ 0 ].y = v0y;
        target[ 1 ].x = v0x;
        target[ 1 ].y = v1y;
        target[ 2 ].x = v1x;
        target[ 2 ].y = v1y;
        target[ 3 ].x = v1x;
        target[ 3 ].y = v0y;

        for( int i=0;i<4;i++ )
        {
            float dx, dy;
            dx = target[ i ].x - r.x;
            dy = target[ i ].y - r.y;
            // This is a standard 2D rotation about the midpoint r, counter-clockwise for positive
            // angles.
            target[ i ].x = cosx * dx - sinx * dy;
            target[ i ].y = sinx * dx + cosx * dy;

            target[ i ].x += r.x;
            target[ i ].y += r.y;
        }

        var output = new Vector2[ 4 ];

        // At a quarter turn or more, the corner order is shifted by one, two or three places, so
        // the array starts from a different rotated corner.
        if( rad < ( Mathf.PI / 2.0f ) )
        {
            return target;
        }

        else if( rad < Mathf.PI ) //1
        {
            output[ 0 ] = target[ 3 ];
            output[ 1 ] = target[ 0 ];
            output[ 2 ] = target[ 1 ];
            output[ 3 ] = target[ 2 ];
        }
        else if( rad < ( Mathf.PI * 3.0f / 2.0f ) ) //2
        {
            output[ 0 ] = target[ 2 ];
            output[ 1 ] = target[ 3 ];
            output[ 2 ] = target[ 0 ];
            output[ 3 ] = target[ 1 ];
        }
        else
        {
            output[ 0 ] = target[ 1 ];
            output[ 1 ] = target[ 2 ];
            output[ 2 ] = target[ 3 ];
            output[ 3 ] = target[ 0 ];
        }

        for( int i = 0; i < 4; i++ )
        {
            target[ i ] = output[ i ];
        }

        return target;
    }
}
