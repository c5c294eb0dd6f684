namespace Vallero.OrbitTools
{
   /// <summary>
   /// An ECI position and velocity together with the time they hold for.
   /// </summary>
   public class EciTime : Eci
   {
      public Julian Date { get; private set; }

      public EciTime(Vector pos, Vector vel, Julian date) : base(pos, vel)
      {
         Date = date;
      }

      /// <summary>
      /// Scales the position in place, e.g. from kilometres to scene units; the velocity is
      /// left as it is.
      /// </summary>
      public void ScalePosVector(double factor)
      {
         Position.Scale(factor);
      }
   } // class
} // ns
