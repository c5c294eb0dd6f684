namespace Vallero.OrbitTools
{
   /// <summary>
   /// A geodetic location on the model's ellipsoid: latitude and longitude in radians, altitude
   /// in km above the ellipsoid.
   /// </summary>
   public class Geo
   {
      public double LatitudeRad { get; set; }
      public double LongitudeRad { get; set; }
      public double Altitude { get; set; }
      public WgsModel WgsModel { get; set; }

      public Geo(double latitudeRad, double longitudeRad, double altitude, WgsModel model)
      {
         LatitudeRad = latitudeRad;
         LongitudeRad = longitudeRad;
         Altitude = altitude;
         WgsModel = model;
      }
   } // class
} // ns
