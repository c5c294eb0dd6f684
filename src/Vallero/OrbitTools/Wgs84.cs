namespace Vallero.OrbitTools
{
   /// <summary>
   /// The WGS-84 Earth model.
   /// </summary>
   public class Wgs84 : WgsModel
   {
      public Wgs84() : base(398600.5, 6378.137, 1.0 / 298.257223563,
                            0.00108262998905, -0.00000253215306, -0.00000161098761)
      {
      }
   } // class
} // ns
