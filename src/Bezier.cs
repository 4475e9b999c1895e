/*
 * Evaluates Bezier curves at t by repeated linear interpolation; the cubic blends two quadratics
 * over overlapping point triples, so t=0 gives the first point and t=1 the last.
 */
using UnityEngine;
 
public static class Bezier
{
   public static Vector2 EvaluateQuadratic(Vector2 a, Vector2 b, Vector2 c, float t)
   {
       var p0 = Vector2.Lerp(a, b, t);
       var p1 = Vector2.Lerp(b, c, t);
       return Vector2.Lerp(p0, p1, t);
   }
 
   public static Vector2 EvaluateCubic(Vector2 a, Vector2 b, Vector2 c, Vector2 d, float t)
   {		
       Vector2 p0 = EvaluateQuadratic(a, b, c, t);
       Vector2 p1 = EvaluateQuadratic(b, c, d, t);
       return Vector2.Lerp(p0, p1, t);
   }
}
