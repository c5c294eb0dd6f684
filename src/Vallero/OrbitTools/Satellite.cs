using System;

namespace Vallero.OrbitTools
{
   /// <summary>
   /// A named satellite and its orbit.
   /// </summary>
   public class Satellite
   {
      public string Name { get; private set; }
      public Orbit Orbit { get; private set; }

      public Satellite(Tle tle, WgsModel model)
      {
         Name = tle.Name;
         Orbit = new Orbit(tle, model);
      }

      /// <summary>
      /// ECI position (km) and velocity (km/s) at the given UTC time.
      /// </summary>
      public EciTime PositionEci(DateTime utc)
      {
         return Orbit.PositionEci(utc);
      }
   } // class
} // ns
