/*
 * Stores an azimuth and elevation pair in radians and derives the degree values on demand through
 * Globals.ToDegrees.
 */
namespace Vallero.OrbitTools
{
   public class AzEl
   {
      public double AzimuthRad { get; private set; }
      public double AzimuthDeg => Globals.ToDegrees(AzimuthRad);

      public double ElevationRad { get; private set; }
      public double ElevationDeg => Globals.ToDegrees(ElevationRad);


      public AzEl(double radAzimuth, double radElevation)
      {
         AzimuthRad = radAzimuth;
         ElevationRad = radElevation;
      }

      /// <summary>
      /// Each value is printed with two decimals, right-aligned to a minimum width of four
      /// characters. For example, 1.5708 radians shows as "Az: 90.00".
      /// </summary>
      public virtual string ToString(bool showElevation = true, bool degrees = true)
      {
         string result = $"Az: {(degrees ? AzimuthDeg : AzimuthRad),4:F2}";

         if (showElevation)
         {
            result += $" El: {(degrees ? ElevationDeg : ElevationRad),4:F2}";
         }

         return result;
      }

   } // class
} // namespace
