using System;

namespace Vallero.OrbitTools
{
   /// <summary>
   /// A moment in UTC as a Julian date, in days.
   /// </summary>
   public class Julian
   {
      private const double EPOCH_J2000 = 2451545.0;           // 2000 January 1, 12h
      private static readonly DateTime J2000 = new DateTime(2000, 1, 1, 12, 0, 0, DateTimeKind.Utc);

      /// <summary>
      /// The Julian date, in days.
      /// </summary>
      public double Date { get; private set; }

      public Julian(DateTime utc)
      {
         Date = EPOCH_J2000 + (utc.Ticks - J2000.Ticks) / (double)TimeSpan.TicksPerDay;
      }

      /// <summary>
      /// Greenwich mean sidereal time in radians, 0 to 2π (IAU 1982 expression).
      /// </summary>
      public double ToGmst()
      {
         double t = (Date - EPOCH_J2000) / 36525.0;
         double seconds = 67310.54841 + (876600.0 * 3600.0 + 8640184.812866) * t +
                          0.093104 * t * t - 6.2e-6 * t * t * t;

         return Normalize(seconds / 240.0 * Math.PI / 180.0);
      }

      /// <summary>
      /// Local mean sidereal time in radians, 0 to 2π, at a longitude east of Greenwich.
      /// </summary>
      public double ToLmst(double longitudeRad)
      {
         return Normalize(ToGmst() + longitudeRad);
      }

      private static double Normalize(double radians)
      {
         double result = radians % (2.0 * Math.PI);

         return result < 0.0 ? result + 2.0 * Math.PI : result;
      }
   } // class
} // ns
