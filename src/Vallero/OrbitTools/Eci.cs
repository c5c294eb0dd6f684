using System;
using System.Runtime.CompilerServices;

namespace Vallero.OrbitTools
{
   /// <summary>
   /// Represents an object's position in the Earth's Centered Inertial (ECI) frame.
   /// In this frame, the object's position and velocity will be defined 
   /// with x-axis in the direction of the first point of Aries (also known as vernal equinox), z-axis 
   /// towards the Earth's north pole and the y-axis normal to the x-axis.
   /// </summary>
   public class Eci : EcBase
   {
      /// <summary>
      /// Default constructor.
      /// </summary>
      public Eci() : this(new(), new Vector())
      {
      }

      public Eci(Vector pos) : this(pos, new Vector())
      {
      }

      public Eci(Vector pos, Vector vel) : base(pos, vel)
      {
      }

      /// <summary>
      /// Copy constructor.
      /// </summary>
      public Eci(Eci eci) : base(eci.Position, eci.Velocity)
      {
      }

      /// <summary>
      /// Inverse of the Ecf conversion: rotate by +GMST, then add back the frame velocity computed
      /// from the inertial position.
      /// </summary>
      public Eci(Ecf ecf, Julian date) : base(ecf.Position, ecf.Velocity)
      {
         double siderealTime = date.ToGmst();

         Position.RotateZ(siderealTime);
         Velocity.RotateZ(siderealTime);

         Vector rotVel = Ecf.FrameVelocity(Position, ecf.WgsModel);

         Velocity.X += rotVel.X;
         Velocity.Y += rotVel.Y;
      }

      ///
      /// This method performs the LMST calculations.
      /// Lmst = Gmst + Longitude
      /// LMST is intended to yield positive values when the observer is east of the prime meridian 
      /// and negative values when the observer is to the west.
      /// http://celestrak.com/columns/v02n01/
      public Eci(Geo geo, Julian date)
      {
         // Geodetic site to inertial position, using local sidereal time as the longitude angle.
         double latitude = geo.LatitudeRad;
         double longitude = geo.LongitudeRad;
         double height = geo.Altitude;
         double theta = date.ToLmst(longitude);

         // f(f − 2) equals −e², so c = 1/√(1 − e² sin²lat). sq scales the polar term by (1 − f)².
         double c = 1.0 / Math.Sqrt(1.0 + geo.WgsModel.F * (geo.WgsModel.F - 2) * Globals.Sqr(Math.Sin(latitude)));
         double sq = Globals.Sqr(1.0 - geo.WgsModel.F) * c;

         double achcp = (geo.WgsModel.Xkmper * c + height) * Math.Cos(latitude);

         Position = new Vector();
         Position.X = achcp * Math.Cos(theta);  // ECI position
         Position.Y = achcp * Math.Sin(theta);
         Position.Z = (geo.WgsModel.Xkmper * sq + height) * Math.Sin(latitude);
         // W caches the magnitude of the position.
         Position.W = Math.Sqrt(Globals.Sqr(Position.X) + Globals.Sqr(Position.Y) + Globals.Sqr(Position.Z));

         Velocity = new Vector();

         // The site's inertial velocity comes only from Earth rotation: ω × r, with no Z
         // component.
         double earthOmega = 7.292115855228083e-05;

         Velocity.X = -earthOmega * Position.Y;
         Velocity.Y = earthOmega * Position.X;
         Velocity.Z = 0.0;
         Velocity.W = Math.Sqrt(Globals.Sqr(Velocity.X) + Globals.Sqr(Velocity.Y));
      }

      /// <summary>
      /// Computes the Euclidean distance between two points(X, Y, Z) and (X2, Y2, Z2)
      /// </summary>
      public new double Distance(Eci p2)
      {
         return base.Distance(p2);
      }
   } // class
} // ns
