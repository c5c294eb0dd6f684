using System;

namespace Vallero.OrbitTools
{
   /// <summary>
   /// Position and velocity in a Cartesian frame centred on the Earth. The frame (inertial or
   /// Earth-fixed) is given by the derived class.
   /// </summary>
   public class EcBase
   {
      public Vector Position { get; set; }
      public Vector Velocity { get; set; }

      /// <summary>
      /// Leaves Position and Velocity unset for the derived constructor to fill.
      /// </summary>
      public EcBase()
      {
      }

      /// <summary>
      /// Keeps copies of both vectors, so that changes made here never reach the source.
      /// </summary>
      public EcBase(Vector pos, Vector vel)
      {
         Position = new Vector(pos.X, pos.Y, pos.Z) { W = pos.W };
         Velocity = new Vector(vel.X, vel.Y, vel.Z) { W = vel.W };
      }

      /// <summary>
      /// Straight-line distance between the two positions, in their units.
      /// </summary>
      public double Distance(EcBase other)
      {
         return Math.Sqrt(Globals.Sqr(Position.X - other.Position.X) +
                          Globals.Sqr(Position.Y - other.Position.Y) +
                          Globals.Sqr(Position.Z - other.Position.Z));
      }
   } // class
} // ns
