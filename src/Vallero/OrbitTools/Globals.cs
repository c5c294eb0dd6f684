using System;

namespace Vallero.OrbitTools
{
   /// <summary>
   /// Small math helpers shared by the coordinate and orbit classes.
   /// </summary>
   public static class Globals
   {
      /// <summary>
      /// Returns x squared.
      /// </summary>
      public static double Sqr(double x)
      {
         return x * x;
      }

      /// <summary>
      /// Converts an angle in radians to degrees.
      /// </summary>
      public static double ToDegrees(double radians)
      {
         return radians * 180.0 / Math.PI;
      }
   } // class
} // ns
