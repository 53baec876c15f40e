/*
 * Angle helpers in degrees: GetAngle turns an offset into a heading, the overloads feed it planar
 * offsets, and FixAngle wraps results into -180..180.
 */
using UnityEngine;

// get the angle
public static class RSMath
{
    public static float GetAngleY(Vector3 v)
    {
        return GetAngle(v.x, v.z);
    }
    
    public static float GetAngle(Vector2 v1, Vector2 v2)
    {
        return GetAngle(v2.x-v1.x, v2.y-v1.y);
    }
    
    /// <summary>
    /// Atan gives -90..90 and quadrant corrections map this to 0..360 before adding 90, so for
    /// example dx=1, dy=1 gives 45+90=135, and dx=0, dy=0 falls into the 270 branch and returns
    /// 360.
    /// </summary>
    public static float GetAngle(float dx, float dy)
    {
        float a = 0;
        if(dx == 0)
        {
            if (dy > 0)
            {
                a = 90;
            }
            else
            {
                a = 270;	
            }
            return a + 90;
        }
        a = Mathf.Atan(dy / dx) * Mathf.Rad2Deg;
        if(dx < 0)
        {
            a += 180;
        }
        if(dx >= 0 && dy < 0)
        {
            a += 360;	
        }
        return a + 90;	
    }
    
    /// <summary>
    /// Subtracts or adds whole turns, so 450 becomes 90.
    /// </summary>
    public static float FixAngle(float angle)
    {
        while(angle > 180)
        {
            angle -= 360;	
        }
        while(angle < -180)
        {
            angle += 360;	
        }
        return angle;
    }
}
