using System;

namespace Vallero.OrbitTools
{
   /// <summary>
   /// A Cartesian vector. W holds the magnitude of (X, Y, Z); the constructors and Scale keep it
   /// current, and code that sets the components one by one sets W itself.
   /// </summary>
   public class Vector
   {
      public double X { get; set; }
      public double Y { get; set; }
      public double Z { get; set; }
      public double W { get; set; }

      /// <summary>
      /// The zero vector.
      /// </summary>
      public Vector()
      {
      }

      public Vector(double x, double y, double z)
      {
         X = x;
         Y = y;
         Z = z;
         W = Magnitude();
      }

      /// <summary>
      /// Rotates the vector about the Z axis by the given angle, counterclockwise seen from +Z.
      /// The magnitude is unchanged.
      /// </summary>
      public void RotateZ(double radians)
      {
         double cos = Math.Cos(radians);
         double sin = Math.Sin(radians);
         double x = X * cos - Y * sin;

         Y = X * sin + Y * cos;
         X = x;
      }

      /// <summary>
      /// Multiplies every component, and the magnitude, by factor.
      /// </summary>
      public void Scale(double factor)
      {
         X *= factor;
         Y *= factor;
         Z *= factor;
         W *= Math.Abs(factor);
      }

      /// <summary>
      /// Length of (X, Y, Z), computed from the components.
      /// </summary>
      public double Magnitude()
      {
         return Math.Sqrt(Globals.Sqr(X) + Globals.Sqr(Y) + Globals.Sqr(Z));
      }
   } // class
} // ns
