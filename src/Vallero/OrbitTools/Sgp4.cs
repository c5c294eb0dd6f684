/*
 * Turns one element set into a position and velocity at any minute offset from its epoch. The
 * constructor converts the angles to radians, recovers the mean motion and semi-major axis, and
 * fills the readonly fields with the secular rates, drag coefficients and periodic coefficients.
 * When the period is 225 minutes or more, it also builds a DeepSpace helper and switches to the
 * simplified drag path. Propagate only reads those fields. It applies secular gravity and drag,
 * lets DeepSpace adjust the mean elements, adds long-period terms, solves Kepler's equation, adds
 * short-period terms, and then rotates and scales into km and km/s. Each failure check throws
 * PropagationException instead of returning vectors.
 */
using System;

namespace Vallero.OrbitTools
{
   /// <summary>
   /// The SGP4 propagator of Spacetrack Report #3 as revised in 2006, with the SDP4 deep-space
   /// terms of DeepSpace for periods of 225 minutes or more. Inside, distances are in Earth
   /// radii, times in minutes since epoch and angles in radians. Nothing changes after
   /// construction, so several threads may propagate the same orbit at once.
   /// </summary>
   internal class Sgp4
   {
      private const double TwoPi = 2.0 * Math.PI;
      private const double TwoThirds = 2.0 / 3.0;
      private const double Deg = Math.PI / 180.0;

      private readonly double xke;
      private readonly double j2;
      private readonly double j3oj2;
      /// <summary>
      /// Kilometres per Earth radius, from model.Xkmper; it scales every output and turns the km
      /// thresholds (220, 156, 98, 78) into Earth radii.
      /// </summary>
      private readonly double radius;

      // Mean elements at epoch.
      private readonly double ecco;
      private readonly double inclo;
      private readonly double nodeo;
      private readonly double argpo;
      private readonly double mo;
      private readonly double no;
      /// <summary>
      /// With bstar zero, cc1, t2cof, nodecf, omgcof, xmcof, d2 to d4 and both tempe terms all come
      /// out zero, so only gravity acts.
      /// </summary>
      private readonly double bstar;

      // Secular rates and drag coefficients.
      private readonly double mdot;
      private readonly double argpdot;
      private readonly double nodedot;
      private readonly double nodecf;
      private readonly double cc1;
      private readonly double cc4;
      private readonly double cc5;
      private readonly double d2;
      private readonly double d3;
      private readonly double d4;
      private readonly double t2cof;
      private readonly double t3cof;
      private readonly double t4cof;
      private readonly double t5cof;
      private readonly double omgcof;
      private readonly double xmcof;
      private readonly double eta;
      /// <summary>
      /// Holds (1 + eta cos mo)^3 at epoch; Propagate subtracts it so that delm is exactly zero at
      /// tsince 0.
      /// </summary>
      private readonly double delmo;
      /// <summary>
      /// Subtracted from sin(mm) in Propagate so that the cc5 term also starts from zero at epoch.
      /// </summary>
      private readonly double sinmao;

      // Long- and short-period coefficients for the epoch inclination.
      private readonly double aycof;
      private readonly double xlcof;
      private readonly double con41;
      private readonly double x1mth2;
      /// <summary>
      /// These are for the epoch inclination; when deepSpace is set, Propagate recomputes them from
      /// the perturbed inclination.
      /// </summary>
      private readonly double x7thm1;

      /// <summary>
      /// True when perigee is below 220 km or the orbit is deep space: the higher drag terms
      /// are left out.
      /// </summary>
      private readonly bool isimp;

      /// <summary>
      /// Null for periods under 225 minutes; Propagate checks it to decide whether to apply the
      /// deep-space secular and periodic steps.
      /// </summary>
      private readonly DeepSpace deepSpace;

      /// <summary>
      /// Mean motion recovered from the element set's (Kozai) value, in radians per minute.
      /// </summary>
      public double MeanMotion => no;

      /// <summary>
      /// Semi-major axis recovered with the mean motion, in Earth radii.
      /// </summary>
      public double SemiMajorAxis { get; private set; }

      /// <summary>
      /// The steps run in dependency order: mean motion and axis, density, drag coefficients,
      /// secular rates, the deep-space choice, and last the higher drag terms, which need the final
      /// isimp.
      /// </summary>
      public Sgp4(Tle tle, WgsModel model)
      {
         xke = model.Xke;
         j2 = model.J2;
         j3oj2 = model.J3 / model.J2;
         radius = model.Xkmper;

         ecco = tle.Eccentricity;
         // The element set gives degrees, and everything below uses radians.
         inclo = tle.Inclination * Deg;
         nodeo = tle.RightAscension * Deg;
         argpo = tle.ArgPerigee * Deg;
         mo = tle.MeanAnomaly * Deg;
         bstar = tle.BStar;

         double cosio = Math.Cos(inclo);
         double sinio = Math.Sin(inclo);
         double cosio2 = cosio * cosio;
         double omeosq = 1.0 - ecco * ecco;
         double rteosq = Math.Sqrt(omeosq);

         // The element set holds the Kozai mean motion; recover Brouwer's, and the semi-major
         // axis that goes with it.
         double noKozai = tle.MeanMotion * TwoPi / 1440.0;
         // noKozai is revolutions per day times 2π over 1440 minutes, so 15 revs/day gives about
         // 0.0654 rad/min; ak is the axis that rate implies, (xke/n)^(2/3).
         double ak = Math.Pow(xke / noKozai, TwoThirds);
         double d1 = 0.75 * j2 * (3.0 * cosio2 - 1.0) / (rteosq * omeosq);
         double del = d1 / (ak * ak);
         double adel = ak * (1.0 - del * del - del * (1.0 / 3.0 + 134.0 * del * del / 81.0));

         // del is taken again from the corrected axis adel; when d1 is positive, no ends slightly
         // below the Kozai value.
         del = d1 / (adel * adel);
         no = noKozai / (1.0 + del);

         double ao = Math.Pow(xke / no, TwoThirds);
         double po = ao * omeosq;
         double rp = ao * (1.0 - ecco);

         SemiMajorAxis = ao;
         con41 = 3.0 * cosio2 - 1.0;
         x1mth2 = 1.0 - cosio2;
         x7thm1 = 7.0 * cosio2 - 1.0;
         isimp = rp < 220.0 / radius + 1.0;

         // Atmospheric density: s is 78 km above the surface unless perigee is below 156 km.
         double sfour = 78.0 / radius + 1.0;
         double qzms24 = Math.Pow((120.0 - 78.0) / radius, 4);
         double perigee = (rp - 1.0) * radius;

         if (perigee < 156.0)
         {
            // For a 120 km perigee, sfour is 42 km and qzms24 is ((120 − 42)/radius)^4; below 98
            // km, sfour stays at 20 km. The last line turns it into a radius in Earth radii.
            sfour = (perigee < 98.0) ? 20.0 : perigee - 78.0;
            qzms24 = Math.Pow((120.0 - sfour) / radius, 4);
            sfour = sfour / radius + 1.0;
         }

         double pinvsq = 1.0 / (po * po);
         // This is the inverse of the gap between the semi-major axis and the density reference
         // radius sfour.
         double tsi = 1.0 / (ao - sfour);

         eta = ao * ecco * tsi;

         double etasq = eta * eta;
         double eeta = ecco * eta;
         // Math.Abs keeps the 3.5 power on the next line from giving NaN when etasq exceeds 1.
         double psisq = Math.Abs(1.0 - etasq);
         double coef = qzms24 * Math.Pow(tsi, 4);
         double coef1 = coef / Math.Pow(psisq, 3.5);
         double cc2 = coef1 * no * (ao * (1.0 + 1.5 * etasq + eeta * (4.0 + etasq)) +
                      0.375 * j2 * tsi / psisq * con41 * (8.0 + 3.0 * etasq * (8.0 + etasq)));
         // cc3 and xmcof both divide by the eccentricity, so at or below 1e-4 they are zero, which
         // also zeroes omgcof and every delm.
         double cc3 = (ecco > 1.0e-4) ? -2.0 * coef * tsi * j3oj2 * no * sinio / ecco : 0.0;

         cc1 = bstar * cc2;
         cc4 = 2.0 * no * coef1 * ao * omeosq *
               (eta * (2.0 + 0.5 * etasq) + ecco * (0.5 + 2.0 * etasq) -
                j2 * tsi / (ao * psisq) *
                (-3.0 * con41 * (1.0 - 2.0 * eeta + etasq * (1.5 - 0.5 * eeta)) +
                 0.75 * x1mth2 * (2.0 * etasq - eeta * (1.0 + etasq)) * Math.Cos(2.0 * argpo)));
         cc5 = 2.0 * coef1 * ao * omeosq * (1.0 + 2.75 * (etasq + eeta) + eeta * etasq);

         // Secular rates from J2 and J4.
         double cosio4 = cosio2 * cosio2;
         double temp1 = 1.5 * j2 * pinvsq * no;
         double temp2 = 0.5 * temp1 * j2 * pinvsq;
         double temp3 = -0.46875 * model.J4 * pinvsq * pinvsq * no;
         double xhdot1 = -temp1 * cosio;

         mdot = no + 0.5 * temp1 * rteosq * con41 + 0.0625 * temp2 * rteosq * (13.0 - 78.0 * cosio2 + 137.0 * cosio4);
         argpdot = -0.5 * temp1 * (1.0 - 5.0 * cosio2) + 0.0625 * temp2 * (7.0 - 114.0 * cosio2 + 395.0 * cosio4) +
                   temp3 * (3.0 - 36.0 * cosio2 + 49.0 * cosio4);
         nodedot = xhdot1 + (0.5 * temp2 * (4.0 - 19.0 * cosio2) + 2.0 * temp3 * (3.0 - 7.0 * cosio2)) * cosio;

         omgcof = bstar * cc3 * Math.Cos(argpo);
         xmcof = (ecco > 1.0e-4) ? -TwoThirds * coef * bstar / eeta : 0.0;
         nodecf = 3.5 * omeosq * xhdot1 * cc1;
         t2cof = 1.5 * cc1;
         aycof = -0.5 * j3oj2 * sinio;
         xlcof = LongPeriodCoefficient(sinio, cosio);
         delmo = Math.Pow(1.0 + eta * Math.Cos(mo), 3);
         sinmao = Math.Sin(mo);

         // 2π/no is the period in minutes: 0.0654 rad/min gives about 96 minutes (SGP4 only), and
         // a near-geostationary 0.00437 gives about 1436.
         if (TwoPi / no >= 225.0)
         {
            // Days from 1950 January 0, 0h to epoch.
            Julian epoch = new Julian(tle.Epoch);

            // DeepSpace receives GMST at epoch and the secular rates, so this call must stay after
            // mdot, argpdot and nodedot are set.
            deepSpace = new DeepSpace(epoch.Date - 2433281.5, epoch.ToGmst(), xke, ecco, inclo, nodeo, argpo, mo, no,
                                      mdot, argpdot, nodedot);
            // Setting isimp after its perigee value leaves d2 to t5cof at their default zero and
            // skips their terms in Propagate.
            isimp = true;
         }

         if (!isimp)
         {
            double cc1sq = cc1 * cc1;
            double temp = 4.0 * ao * tsi * cc1sq * tsi * cc1 / 3.0;

            d2 = 4.0 * ao * tsi * cc1sq;
            d3 = (17.0 * ao + sfour) * temp;
            d4 = 0.5 * temp * ao * tsi * (221.0 * ao + 31.0 * sfour) * cc1;
            t3cof = d2 + 2.0 * cc1sq;
            t4cof = 0.25 * (3.0 * d3 + cc1 * (12.0 * d2 + 10.0 * cc1sq));
            t5cof = 0.2 * (3.0 * d4 + 12.0 * cc1 * d3 + 6.0 * d2 * d2 + 15.0 * cc1sq * (2.0 * d2 + cc1sq));
         }
      }

      /// <summary>
      /// The J3 long-period coefficient of the mean longitude; the divisor is kept off zero
      /// for retrograde equatorial orbits.
      /// </summary>
      private double LongPeriodCoefficient(double sini, double cosi)
      {
         // For an inclination of exactly 180°, cosi + 1 is zero, so 1.5e-12 stands in as the
         // divisor.
         double divisor = (Math.Abs(cosi + 1.0) > 1.5e-12) ? 1.0 + cosi : 1.5e-12;

         return -0.25 * j3oj2 * sini * (3.0 + 5.0 * cosi) / divisor;
      }

      /// <summary>
      /// Position in km and velocity in km/s, in the true-equator mean-equinox frame of date,
      /// tsince minutes after epoch.
      /// </summary>
      public void Propagate(double tsince, out Vector position, out Vector velocity)
      {
         // A negative tsince runs the same formulas backwards from epoch.
         double t = tsince;
         double t2 = t * t;

         // Secular gravity and drag.
         double xmdf = mo + mdot * t;
         double argpm = argpo + argpdot * t;
         double nodem = nodeo + nodedot * t + nodecf * t2;
         double mm = xmdf;
         // tempa is squared into am below, so drag shrinks the semi-major axis over time.
         double tempa = 1.0 - cc1 * t;
         double tempe = bstar * cc4 * t;
         double templ = t2cof * t2;

         if (!isimp)
         {
            double delm = xmcof * (Math.Pow(1.0 + eta * Math.Cos(xmdf), 3) - delmo);
            double delomg = omgcof * t + delm;
            double t3 = t2 * t;
            double t4 = t3 * t;

            mm = xmdf + delomg;
            argpm -= delomg;
            tempa -= d2 * t2 + d3 * t3 + d4 * t4;
            tempe += bstar * cc5 * (Math.Sin(mm) - sinmao);
            templ += t3cof * t3 + t4 * (t4cof + t * t5cof);
         }

         double nm = no;
         double em = ecco;
         double inclm = inclo;

         if (deepSpace != null)
         {
            deepSpace.Secular(t, ref em, ref argpm, ref inclm, ref mm, ref nodem, ref nm);
         }

         // A non-positive nm would make the Math.Pow below meaningless.
         if (nm <= 0.0)
         {
            throw new PropagationException("Mean motion fell to zero or below");
         }

         double am = Math.Pow(xke / nm, TwoThirds) * tempa * tempa;

         // nm is taken from the drag-reduced am, so it rises as the orbit decays.
         nm = xke / Math.Pow(am, 1.5);
         em -= tempe;

         // Slightly negative values down to −0.001 pass, and the next line then raises them to
         // 1e-6.
         if (em >= 1.0 || em < -0.001)
         {
            throw new PropagationException("Mean eccentricity out of range");
         }

         em = Math.Max(em, 1.0e-6);
         // This uses the epoch mean motion no, not the updated nm.
         mm += no * templ;

         // C# % keeps the dividend's sign, so these angles stay within (−2π, 2π) and may be
         // negative.
         double xlm = (mm + argpm + nodem) % TwoPi;

         nodem %= TwoPi;
         argpm %= TwoPi;
         mm = (xlm - argpm - nodem) % TwoPi;

         // Lunar-solar periodics.
         double ep = em;
         double xincp = inclm;
         double argpp = argpm;
         double nodep = nodem;
         double mp = mm;
         double axcof = aycof;
         double lcof = xlcof;
         double c41 = con41;
         double c1mth2 = x1mth2;
         double c7thm1 = x7thm1;

         if (deepSpace != null)
         {
            deepSpace.Periodic(t, ref ep, ref xincp, ref nodep, ref argpp, ref mp);

            if (xincp < 0.0)
            {
               // Reversing the sign of the inclination while moving the node by +π and perigee by
               // −π describes the same orbit plane.
               xincp = -xincp;
               nodep += Math.PI;
               argpp -= Math.PI;
            }

            if (ep < 0.0 || ep > 1.0)
            {
               throw new PropagationException("Perturbed eccentricity out of range");
            }

            // The perturbed inclination replaces inclo in every coefficient that depends on it.
            double cosisq = Globals.Sqr(Math.Cos(xincp));

            axcof = -0.5 * j3oj2 * Math.Sin(xincp);
            lcof = LongPeriodCoefficient(Math.Sin(xincp), Math.Cos(xincp));
            c41 = 3.0 * cosisq - 1.0;
            c1mth2 = 1.0 - cosisq;
            c7thm1 = 7.0 * cosisq - 1.0;
         }

         // Long-period periodics.
         double axnl = ep * Math.Cos(argpp);
         // temp0 is 1/p, with p = a(1 − e²).
         double temp0 = 1.0 / (am * (1.0 - ep * ep));
         double aynl = ep * Math.Sin(argpp) + temp0 * axcof;
         double xl = mp + argpp + nodep + temp0 * lcof * axnl;

         // Kepler's equation in the equinoctial form, with the step held within ±0.95.
         double u = (xl - nodep) % TwoPi;
         double eo1 = u;
         double sineo1 = 0.0;
         double coseo1 = 0.0;
         double step = 9999.9;

         // Because step starts at 9999.9, the loop runs at least once. It stops after ten passes
         // even without convergence and keeps the last eo1.
         for (int i = 0; i < 10 && Math.Abs(step) >= 1.0e-12; i++)
         {
            sineo1 = Math.Sin(eo1);
            coseo1 = Math.Cos(eo1);
            step = (u - aynl * coseo1 + axnl * sineo1 - eo1) / (1.0 - coseo1 * axnl - sineo1 * aynl);
            step = Math.Max(-0.95, Math.Min(0.95, step));
            eo1 += step;
         }

         // Short-period preliminaries.
         double ecose = axnl * coseo1 + aynl * sineo1;
         double esine = axnl * sineo1 - aynl * coseo1;
         double el2 = axnl * axnl + aynl * aynl;
         // pl is the semi-latus rectum from the long-period eccentricity vector (axnl, aynl).
         double pl = am * (1.0 - el2);

         if (pl < 0.0)
         {
            throw new PropagationException("Semi-latus rectum below zero");
         }

         double rl = am * (1.0 - ecose);
         double rdotl = Math.Sqrt(am) * esine / rl;
         double rvdotl = Math.Sqrt(pl) / rl;
         double betal = Math.Sqrt(1.0 - el2);
         double temp = esine / (1.0 + betal);
         double sinu = am / rl * (sineo1 - aynl - axnl * temp);
         double cosu = am / rl * (coseo1 - axnl + aynl * temp);
         // su is the argument of latitude, before short-period corrections.
         double su = Math.Atan2(sinu, cosu);
         double sin2u = (cosu + cosu) * sinu;
         double cos2u = 1.0 - 2.0 * sinu * sinu;
         double temp1 = 0.5 * j2 / pl;
         double temp2 = temp1 / pl;

         // Short-period periodics.
         double cosip = Math.Cos(xincp);
         double sinip = Math.Sin(xincp);
         // mrt is the corrected radius, in Earth radii.
         double mrt = rl * (1.0 - 1.5 * temp2 * betal * c41) + 0.5 * temp1 * c1mth2 * cos2u;

         su -= 0.25 * temp2 * c7thm1 * sin2u;

         double xnode = nodep + 1.5 * temp2 * cosip * sin2u;
         double xinc = xincp + 1.5 * temp2 * cosip * sinip * cos2u;
         // mvt and rvdot are divided by xke so that multiplying by kmPerSec gives km/s.
         double mvt = rdotl - nm * temp1 * c1mth2 * sin2u / xke;
         double rvdot = rvdotl + nm * temp1 * (c1mth2 * cos2u + 1.5 * c41) / xke;

         // A radius below 1 Earth radius places the satellite beneath the model's equatorial
         // radius.
         if (mrt < 1.0)
         {
            throw new PropagationException("Satellite has decayed");
         }

         // Orientation: u points at the satellite, v along its motion.
         double sinsu = Math.Sin(su);
         double cossu = Math.Cos(su);
         double snod = Math.Sin(xnode);
         double cnod = Math.Cos(xnode);
         double sini = Math.Sin(xinc);
         double cosi = Math.Cos(xinc);
         double xmx = -snod * cosi;
         double xmy = cnod * cosi;
         double ux = xmx * sinsu + cnod * cossu;
         double uy = xmy * sinsu + snod * cossu;
         double uz = sini * sinsu;
         double vx = xmx * cossu - cnod * sinsu;
         double vy = xmy * cossu - snod * sinsu;
         double vz = sini * cossu;
         // Multiplying by xke gives Earth radii per minute, by radius gives km, and dividing by 60
         // gives per second.
         double kmPerSec = radius * xke / 60.0;

         // mrt × radius turns the unit vector u into km.
         position = new Vector(mrt * ux * radius, mrt * uy * radius, mrt * uz * radius);
         velocity = new Vector((mvt * ux + rvdot * vx) * kmPerSec,
                               (mvt * uy + rvdot * vy) * kmPerSec,
                               (mvt * uz + rvdot * vz) * kmPerSec);
      }
   } // class
} // ns
