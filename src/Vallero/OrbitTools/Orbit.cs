using System;

namespace Vallero.OrbitTools
{
   /// <summary>
   /// The orbit described by one element set, propagated with SGP4 when its period is under
   /// 225 minutes and with SDP4 otherwise.
   /// </summary>
   public class Orbit
   {
      private readonly Tle tle;
      private readonly Sgp4 propagator;

      /// <summary>
      /// The catalogue number as written in line 1, five characters.
      /// </summary>
      public string SatNoradId => tle.NoradId;

      public double Eccentricity => tle.Eccentricity;

      /// <summary>
      /// Inclination in degrees.
      /// </summary>
      public double Inclination => tle.Inclination;

      /// <summary>
      /// One revolution at the mean motion recovered from the element set.
      /// </summary>
      public TimeSpan Period { get; private set; }

      /// <summary>
      /// Height of the perigee above the model's equatorial radius, in km.
      /// </summary>
      public double Perigee { get; private set; }

      public Orbit(Tle tle, WgsModel model)
      {
         this.tle = tle;
         propagator = new Sgp4(tle, model);

         Period = TimeSpan.FromMinutes(2.0 * Math.PI / propagator.MeanMotion);
         Perigee = (propagator.SemiMajorAxis * (1.0 - tle.Eccentricity) - 1.0) * model.Xkmper;
      }

      /// <summary>
      /// ECI position in km and velocity in km/s at the given UTC time. Throws
      /// PropagationException when the orbit has decayed or the elements diverge.
      /// </summary>
      public EciTime PositionEci(DateTime utc)
      {
         Vector pos;
         Vector vel;

         propagator.Propagate((utc - tle.Epoch).TotalMinutes, out pos, out vel);

         return new EciTime(pos, vel, new Julian(utc));
      }
   } // class
} // ns
