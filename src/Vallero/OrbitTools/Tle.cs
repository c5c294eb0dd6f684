using System;
using System.Globalization;

namespace Vallero.OrbitTools
{
   /// <summary>
   /// A two-line element set, read from the fixed columns of its lines. Angles are in degrees
   /// and the mean motion in revolutions per day, as written.
   /// </summary>
   public class Tle
   {
      public string Name { get; private set; }

      /// <summary>
      /// The five characters of the catalogue number in line 1, as written ("00005").
      /// </summary>
      public string NoradId { get; private set; }

      public DateTime Epoch { get; private set; }
      public double BStar { get; private set; }
      public double Inclination { get; private set; }
      public double RightAscension { get; private set; }
      public double Eccentricity { get; private set; }
      public double ArgPerigee { get; private set; }
      public double MeanAnomaly { get; private set; }
      public double MeanMotion { get; private set; }

      /// <summary>
      /// Throws FormatException, or ArgumentOutOfRangeException for a line too short for its
      /// columns, when the record is malformed.
      /// </summary>
      public Tle(string name, string line1, string line2)
      {
         if (line1[0] != '1' || line2[0] != '2')
         {
            throw new FormatException("Element lines must begin with 1 and 2");
         }

         Name = name.Trim();
         NoradId = line1.Substring(2, 5);

         int year = int.Parse(line1.Substring(18, 2), CultureInfo.InvariantCulture);
         double day = Number(line1.Substring(20, 12));

         // Two-digit years 57 to 99 are 1957 to 1999; the rest are 2000 to 2056.
         year += (year < 57) ? 2000 : 1900;
         Epoch = new DateTime(year, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks((long)Math.Round((day - 1.0) * TimeSpan.TicksPerDay));

         BStar = Exponential(line1.Substring(53, 8));

         Inclination = Number(line2.Substring(8, 8));
         RightAscension = Number(line2.Substring(17, 8));
         Eccentricity = Number("0." + line2.Substring(26, 7));
         ArgPerigee = Number(line2.Substring(34, 8));
         MeanAnomaly = Number(line2.Substring(43, 8));
         MeanMotion = Number(line2.Substring(52, 11));
      }

      private static double Number(string field)
      {
         return double.Parse(field, NumberStyles.Float, CultureInfo.InvariantCulture);
      }

      /// <summary>
      /// Reads a field with an assumed leading decimal point and a one-digit exponent, such as
      /// " 28098-4" (0.28098e-4) or "-13525-3".
      /// </summary>
      private static double Exponential(string field)
      {
         string text = field.Trim();
         string mantissa = text.Substring(0, text.Length - 2);
         string sign = "";

         if (mantissa.StartsWith("-") || mantissa.StartsWith("+"))
         {
            sign = mantissa.Substring(0, 1);
            mantissa = mantissa.Substring(1);
         }

         return Number(sign + "0." + mantissa + "e" + text.Substring(text.Length - 2));
      }
   } // class
} // ns
