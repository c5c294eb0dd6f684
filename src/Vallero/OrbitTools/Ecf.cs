using System;

namespace Vallero.OrbitTools
{
   /// <summary>
   /// Represents an object's position in the Cartesian Coordinate frame fixed with respect to the Earth .
   /// positions and velocities are defined with X in the direction of the prime meridian (0 degrees
   /// longitude), Z towards the north pole, and Y normal to the X and Z components.
   /// </summary>
   public class Ecf : EcBase
   {
      public WgsModel WgsModel { get; set; }

      public Ecf(Vector pos, Vector vel, WgsModel ellipsoid) : base(pos, vel)
      {
         WgsModel = ellipsoid;
      }

      /// <summary>
      /// Copy constructor.
      /// </summary>
      public Ecf(Ecf ecf) : this(ecf.Position, ecf.Velocity, ecf.WgsModel)
      {
      }

      /// <summary>
      /// Geodetic to Earth-fixed. e is the first eccentricity squared, (a² − b²)/a² with b = (1 −
      /// f)a. A is the prime-vertical radius, and altitude uses the same units as Xkmper.
      /// </summary>
      public Ecf(Geo geo)
      {
         WgsModel = geo.WgsModel;

         double r2 = Globals.Sqr(WgsModel.Xkmper);
         double r1 = (1.0 - WgsModel.F) * WgsModel.Xkmper;
         double e = (r2 - r1 * r1) / r2;

         double sinLat = Math.Sin(geo.LatitudeRad);

         double cosLat = Math.Cos(geo.LatitudeRad);

         double sinLon = Math.Sin(geo.LongitudeRad);

         double cosLon = Math.Cos(geo.LongitudeRad);

         double A = WgsModel.Xkmper / Math.Sqrt(1.0 - e * sinLat * sinLat);

         double x = (A + geo.Altitude) * cosLat * cosLon;
         double y = (A + geo.Altitude) * cosLat * sinLon;
         double z = (A + geo.Altitude - e * A) * sinLat;

         Position = new Vector(x, y, z);

         Velocity = new Vector();

         // Earth's rotation rate in rad/s. Velocity is ω × r about the Z axis, and W holds its
         // magnitude.
         double earthOmega = 7.292115855228083e-05;

         Velocity.X = -earthOmega * Position.Y;
         Velocity.Y = earthOmega * Position.X;
         Velocity.Z = 0.0;
         Velocity.W = Math.Sqrt(Globals.Sqr(Velocity.X) + Globals.Sqr(Velocity.Y));
      }

      /// <summary>
      /// Rotate by −GMST first so FrameVelocity sees the Earth-fixed position, then remove the
      /// rotating-frame velocity.
      /// </summary>
      public Ecf(Eci eci, Julian date, WgsModel ellipsoid) : this(eci.Position, eci.Velocity, ellipsoid)
      {
         double siderealTime = date.ToGmst();

         Position.RotateZ(-siderealTime);
         Velocity.RotateZ(-siderealTime);

         Vector rotVel = FrameVelocity(Position, ellipsoid);

         Velocity.X -= rotVel.X;
         Velocity.Y -= rotVel.Y;
      }

      /// <summary>
      /// Frame velocity to be added as a result of converting from ECI to ECF.
      /// </summary>
      public static Vector FrameVelocity(Vector pos, WgsModel ellipsoid)
      {
         // Equatorial surface speed, 2πa per day times the solar-to-sidereal day ratio. For a =
         // 6378.137 km: 40075.0 / 86400 × 1.0027379 ≈ 0.4651 km/s.
         double rotRate = Math.PI * (2.0 * ellipsoid.Xkmper) / 86400 * 1.00273790934;

         Vector rotVel = new Vector(0.0, rotRate, 0.0);

         Vector rotaxis = new Vector(pos.X, pos.Y, 0.0);
         // Speed scales with distance from the Z axis, so it falls to zero at the poles.
         rotVel.Scale(rotaxis.Magnitude() / ellipsoid.Xkmper);

         // Asin only covers −π/2..π/2, so the quadrant branches extend the angle to the full
         // circle. A position on the Z axis divides by zero here.
         double rotangle = Math.Asin(rotaxis.Y / rotaxis.Magnitude());

         if (rotaxis.X < 0)
         { 
            // In quadrant 2 or 3.
            if (rotaxis.Y > 0)
            { 
               // quadrant 2
               rotangle = Math.PI - rotangle;
            }
            else
            { 
               // quadrant 3
               rotangle = -Math.PI - rotangle;
            }
         }
         rotVel.RotateZ(rotangle);
         return rotVel;
      }

      /// <summary>
      /// Computes the Euclidean distance between two points(X, Y, Z) and (X2, Y2, Z2)
      /// </summary>
      public new double Distance(Ecf p2)
      {
         return base.Distance(p2);
      }
   } // class
} // ns
