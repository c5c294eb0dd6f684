using System;

namespace Vallero.OrbitTools
{
   /// <summary>
   /// An Earth model: the ellipsoid used for geodetic conversions and the gravity constants
   /// that the SGP4/SDP4 propagator takes. Distances are in kilometres.
   /// </summary>
   public abstract class WgsModel
   {
      /// <summary>
      /// Gravitational parameter in km³/s².
      /// </summary>
      public double Mu { get; private set; }

      /// <summary>
      /// Equatorial radius in km.
      /// </summary>
      public double Xkmper { get; private set; }

      /// <summary>
      /// Flattening of the ellipsoid.
      /// </summary>
      public double F { get; private set; }

      /// <summary>
      /// Zonal harmonics of the gravity field.
      /// </summary>
      public double J2 { get; private set; }
      public double J3 { get; private set; }
      public double J4 { get; private set; }

      /// <summary>
      /// √mu in Earth radii^1.5 per minute, the unit of mean motion that SGP4 works in.
      /// </summary>
      public double Xke => 60.0 / Math.Sqrt(Xkmper * Xkmper * Xkmper / Mu);

      protected WgsModel(double mu, double xkmper, double f, double j2, double j3, double j4)
      {
         Mu = mu;
         Xkmper = xkmper;
         F = f;
         J2 = j2;
         J3 = j3;
         J4 = j4;
      }
   } // class
} // ns
