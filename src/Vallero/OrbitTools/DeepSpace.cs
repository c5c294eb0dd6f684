/*
 * Computes deep-space corrections to an orbit's elements. The constructor derives every
 * coefficient once from the epoch elements, and the two public methods apply them at a time t in
 * minutes from epoch. Secular adds linear lunar-solar rates to the mean elements. For a resonant
 * orbit it also integrates mean motion and a resonance angle from epoch in 720-minute steps, then
 * rebuilds the mean anomaly from that angle. Periodic adds the sun's and the moon's periodic
 * terms. The methods read only readonly fields and their arguments, so calls don't affect one
 * another and any t may be given in any order.
 */
using System;

namespace Vallero.OrbitTools
{
   /// <summary>
   /// The SDP4 deep-space terms for orbits of 225 minutes or more: lunar and solar secular
   /// rates and periodics, and the geopotential resonance of one-day and twelve-hour orbits,
   /// integrated from epoch in half-day steps. Nothing changes after construction.
   /// </summary>
   internal class DeepSpace
   {
      private const double TwoPi = 2.0 * Math.PI;

      // Solar and lunar mean motions (rad/min) and orbit eccentricities.
      private const double Zns = 1.19459e-5;
      private const double Zes = 0.01675;
      private const double Znl = 1.5835218e-4;
      private const double Zel = 0.05490;

      // Earth's rotation in radians per minute.
      private const double Rptim = 4.37526908801129966e-3;

      /// <summary>
      /// Step2 is 720²/2 = 259200, the factor of the second-order term in each integration step.
      /// </summary>
      private const double StepP = 720.0;
      private const double Step2 = StepP * StepP / 2.0;

      /// <summary>
      /// One body's (the sun's or the moon's) coefficients, for the orbit at epoch.
      /// </summary>
      private struct BodyTerms
      {
         /// <summary>
         /// S1 to S4 come from the constant cc and the eccentricity, and S5 to S7 from direction
         /// products. The Z fields are combinations of direction cosines.
         /// </summary>
         public double S1, S2, S3, S4, S5, S6, S7;
         public double Z1, Z2, Z3, Z11, Z12, Z13, Z21, Z22, Z23, Z31, Z32, Z33;
      }

      // Periodic coefficients of the sun and of the moon (see Periodics), and their mean
      // anomalies at epoch.
      private readonly double[] sunPeriodics;
      private readonly double[] moonPeriodics;
      private readonly double zmos, zmol;

      // Secular rates.
      private readonly double dedt, didt, dmdt, domdt, dnodt;

      /// <summary>
      /// 0 without resonance, 1 for one-day orbits, 2 for twelve-hour orbits.
      /// </summary>
      private readonly int irez;
      /// <summary>
      /// Set only when irez is 2; they keep their default 0 otherwise.
      /// </summary>
      private readonly double d2201, d2211, d3210, d3222, d4410, d4422, d5220, d5232, d5421, d5433;
      /// <summary>
      /// Set only when irez is 1.
      /// </summary>
      private readonly double del1, del2, del3;
      /// <summary>
      /// xlamo and xfact are set only for resonant orbits. gsto, argpo, argpdot and no are kept for
      /// Secular and ResonanceRates.
      /// </summary>
      private readonly double xlamo, xfact, gsto, argpo, argpdot, no;

      /// <summary>
      /// epoch is in days from 1950 January 0, 0h; gsto is the sidereal time at epoch; the
      /// rest are the mean elements, mean motion and secular rates from SGP4.
      /// </summary>
      public DeepSpace(double epoch, double gsto, double xke, double ecco, double inclo, double nodeo, double argpo,
                       double mo, double no, double mdot, double argpdot, double nodedot)
      {
         this.gsto = gsto;
         this.argpo = argpo;
         this.argpdot = argpdot;
         this.no = no;

         double sinim = Math.Sin(inclo);
         double cosim = Math.Cos(inclo);
         double snodm = Math.Sin(nodeo);
         double cnodm = Math.Cos(nodeo);
         double emsq = ecco * ecco;

         // The moon's node, inclination and argument at epoch.
         double day = epoch + 18261.5;
         // C#'s % keeps the left operand's sign, so once the decreasing term is negative xnodce
         // lies in (−2π, 0]; the sine and cosine below are unaffected.
         double xnodce = (4.5236020 - 9.2422029e-4 * day) % TwoPi;
         double stem = Math.Sin(xnodce);
         double ctem = Math.Cos(xnodce);
         double zcosil = 0.91375164 - 0.03568096 * ctem;
         // zcosil stays between 0.87807068 and 0.9494326, so zsinil is never 0 and the divisions
         // below are defined.
         double zsinil = Math.Sqrt(1.0 - zcosil * zcosil);
         double zsinhl = 0.089683511 * stem / zsinil;
         double zcoshl = Math.Sqrt(1.0 - zsinhl * zsinhl);
         double gam = 5.8351514 + 0.0019443680 * day;
         double zx = Math.Atan2(0.39785416 * stem / zsinil, zcoshl * ctem + 0.91744867 * zsinhl * stem) + gam - xnodce;

         // The sun's direction uses fixed cosines and sines, while the moon's depends on the day.
         // Both use the orbit's own inclination, node and argument.
         BodyTerms sun = Terms(ecco, argpo, sinim, cosim, 0.1945905, -0.98088458, 0.91744867, 0.39785416,
                               cnodm, snodm, 2.9864797e-6 / no);
         BodyTerms moon = Terms(ecco, argpo, sinim, cosim, Math.Cos(zx), Math.Sin(zx), zcosil, zsinil,
                                zcoshl * cnodm + zsinhl * snodm, snodm * zcoshl - cnodm * zsinhl, 4.7968065e-7 / no);

         // These are the mean anomalies at epoch; Periodic advances them by Znl·t and Zns·t.
         zmol = (4.7199672 + 0.22997150 * day - gam) % TwoPi;
         zmos = (6.2565837 + 0.017201977 * day) % TwoPi;

         sunPeriodics = Periodics(sun, emsq, Zes);
         moonPeriodics = Periodics(moon, emsq, Zel);

         // Secular rates; the node terms vanish within 3 degrees of the equator.
         bool equatorial = inclo < 5.2359877e-2 || inclo > Math.PI - 5.2359877e-2;
         double shs = equatorial ? 0.0 : -Zns * sun.S2 * (sun.Z21 + sun.Z23);
         double shll = equatorial ? 0.0 : -Znl * moon.S2 * (moon.Z21 + moon.Z23);

         // sinim is exactly 0 only at inclination 0 or π, which count as equatorial, so shs and
         // shll are already 0 there and the guard only avoids 0/0.
         if (sinim != 0.0)
         {
            shs /= sinim;
         }

         dedt = sun.S1 * Zns * sun.S5 + moon.S1 * Znl * moon.S5;
         didt = sun.S2 * Zns * (sun.Z11 + sun.Z13) + moon.S2 * Znl * (moon.Z11 + moon.Z13);
         dmdt = -Zns * sun.S3 * (sun.Z1 + sun.Z3 - 14.0 - 6.0 * emsq) - Znl * moon.S3 * (moon.Z1 + moon.Z3 - 14.0 - 6.0 * emsq);
         // shs has already been divided by sinim here, so cosim·shs is cos i / sin i times the
         // sun's node term. The moon's matching terms are added in the block below.
         domdt = sun.S4 * Zns * (sun.Z31 + sun.Z33 - 6.0) - cosim * shs + moon.S4 * Znl * (moon.Z31 + moon.Z33 - 6.0);
         dnodt = shs;

         if (sinim != 0.0)
         {
            domdt -= cosim / sinim * shll;
            dnodt += shll / sinim;
         }

         // Resonance: one-day orbits, and twelve-hour orbits of eccentricity 0.5 or more.
         if (no > 0.0034906585 && no < 0.0052359877)
         {
            irez = 1;
         }
         else if (no >= 8.26e-3 && no <= 9.24e-3 && ecco >= 0.5)
         {
            irez = 2;
         }

         double theta = gsto % TwoPi;
         // Rising powers of aonv scale the higher-degree resonance terms below.
         double aonv = Math.Pow(no / xke, 2.0 / 3.0);

         if (irez == 2)
         {
            double cosisq = cosim * cosim;
            double em = ecco;
            double eoc = em * emsq;
            double g201 = -0.306 - (em - 0.64) * 0.440;
            double g211, g310, g322, g410, g422, g520, g521, g532, g533;

            // The eccentricity polynomials are piecewise: split at 0.65, at 0.715 for g520, and at
            // 0.7 for the three 5xx terms below.
            if (em <= 0.65)
            {
               g211 = 3.616 - 13.2470 * em + 16.2900 * emsq;
               g310 = -19.302 + 117.3900 * em - 228.4190 * emsq + 156.5910 * eoc;
               g322 = -18.9068 + 109.7927 * em - 214.6334 * emsq + 146.5816 * eoc;
               g410 = -41.122 + 242.6940 * em - 471.0940 * emsq + 313.9530 * eoc;
               g422 = -146.407 + 841.8800 * em - 1629.014 * emsq + 1083.4350 * eoc;
               g520 = -532.114 + 3017.977 * em - 5740.032 * emsq + 3708.2760 * eoc;
            }
            else
            {
               g211 = -72.099 + 331.819 * em - 508.738 * emsq + 266.724 * eoc;
               g310 = -346.844 + 1582.851 * em - 2415.925 * emsq + 1246.113 * eoc;
               g322 = -342.585 + 1554.908 * em - 2366.899 * emsq + 1215.972 * eoc;
               g410 = -1052.797 + 4758.686 * em - 7193.992 * emsq + 3651.957 * eoc;
               g422 = -3581.690 + 16178.110 * em - 24462.770 * emsq + 12422.520 * eoc;
               g520 = (em > 0.715) ? -5149.66 + 29936.92 * em - 54087.36 * emsq + 31324.56 * eoc
                                   : 1464.74 - 4664.75 * em + 3763.64 * emsq;
            }

            if (em < 0.7)
            {
               g533 = -919.22770 + 4988.6100 * em - 9064.7700 * emsq + 5542.21 * eoc;
               g521 = -822.71072 + 4568.6173 * em - 8491.4146 * emsq + 5337.524 * eoc;
               g532 = -853.66600 + 4690.2500 * em - 8624.7700 * emsq + 5341.4 * eoc;
            }
            else
            {
               g533 = -37995.780 + 161616.52 * em - 229838.20 * emsq + 109377.94 * eoc;
               g521 = -51752.104 + 218913.95 * em - 309468.16 * emsq + 146349.42 * eoc;
               g532 = -40023.880 + 170470.89 * em - 242699.48 * emsq + 115605.82 * eoc;
            }

            double sini2 = sinim * sinim;
            double f220 = 0.75 * (1.0 + 2.0 * cosim + cosisq);
            double f221 = 1.5 * sini2;
            double f321 = 1.875 * sinim * (1.0 - 2.0 * cosim - 3.0 * cosisq);
            double f322 = -1.875 * sinim * (1.0 + 2.0 * cosim - 3.0 * cosisq);
            double f441 = 35.0 * sini2 * f220;
            double f442 = 39.3750 * sini2 * sini2;
            double f522 = 9.84375 * sinim * (sini2 * (1.0 - 2.0 * cosim - 5.0 * cosisq) +
                                             0.33333333 * (-2.0 + 4.0 * cosim + 6.0 * cosisq));
            double f523 = sinim * (4.92187512 * sini2 * (-2.0 - 4.0 * cosim + 10.0 * cosisq) +
                                   6.56250012 * (1.0 + 2.0 * cosim - 3.0 * cosisq));
            double f542 = 29.53125 * sinim * (2.0 - 8.0 * cosim + cosisq * (-12.0 + 8.0 * cosim + 10.0 * cosisq));
            double f543 = 29.53125 * sinim * (-2.0 - 8.0 * cosim + cosisq * (12.0 + 8.0 * cosim - 10.0 * cosisq));

            // temp1 gains one factor of aonv before each group, so d22xx scale with aonv², d32xx
            // with aonv³, d44xx with aonv⁴, and d52xx and d54xx with aonv⁵.
            double temp1 = 3.0 * no * no * aonv * aonv;
            double temp = temp1 * 1.7891679e-6;

            d2201 = temp * f220 * g201;
            d2211 = temp * f221 * g211;
            temp1 *= aonv;
            temp = temp1 * 3.7393792e-7;
            d3210 = temp * f321 * g310;
            d3222 = temp * f322 * g322;
            temp1 *= aonv;
            temp = 2.0 * temp1 * 7.3636953e-9;
            d4410 = temp * f441 * g410;
            d4422 = temp * f442 * g422;
            temp1 *= aonv;
            temp = temp1 * 1.1428639e-7;
            d5220 = temp * f522 * g520;
            d5232 = temp * f523 * g532;
            temp = 2.0 * temp1 * 2.1765803e-9;
            d5421 = temp * f542 * g521;
            d5433 = temp * f543 * g533;

            // The angle combines the mean anomaly with twice the node and minus twice the sidereal
            // time. xfact subtracts no because the integrator adds the current mean motion back as
            // xni.
            xlamo = (mo + nodeo + nodeo - theta - theta) % TwoPi;
            xfact = mdot + dmdt + 2.0 * (nodedot + dnodt - Rptim) - no;
         }
         else if (irez == 1)
         {
            double g200 = 1.0 + emsq * (-2.5 + 0.8125 * emsq);
            double g310 = 1.0 + 2.0 * emsq;
            double g300 = 1.0 + emsq * (-6.0 + 6.60937 * emsq);
            double f220 = 0.75 * (1.0 + cosim) * (1.0 + cosim);
            double f311 = 0.9375 * sinim * sinim * (1.0 + 3.0 * cosim) - 0.75 * (1.0 + cosim);
            double f330 = 1.875 * Math.Pow(1.0 + cosim, 3);
            double del = 3.0 * no * no * aonv * aonv;

            del2 = 2.0 * del * f220 * g200 * 1.7891679e-6;
            del3 = 3.0 * del * f330 * g300 * 2.2123015e-7 * aonv;
            del1 = del * f311 * g310 * 2.1460748e-6 * aonv;

            // The one-day angle is mean anomaly plus node plus argument minus sidereal time, with
            // its rate formed the same way.
            xlamo = (mo + nodeo + argpo - theta) % TwoPi;
            xfact = mdot + argpdot + nodedot - Rptim + dmdt + domdt + dnodt - no;
         }
      }

      /// <summary>
      /// The solar or lunar coefficients of one body, from its direction (g, i, h) relative to
      /// the orbit. cc is the body's perturbation constant over the mean motion.
      /// </summary>
      private static BodyTerms Terms(double em, double argp, double sinim, double cosim, double zcosg, double zsing,
                                     double zcosi, double zsini, double zcosh, double zsinh, double cc)
      {
         double emsq = em * em;
         double betasq = 1.0 - emsq;
         // Eccentricity must stay below 1; at 1, rtemsq is 0 and S2 divides by it.
         double rtemsq = Math.Sqrt(betasq);
         double sinomm = Math.Sin(argp);
         double cosomm = Math.Cos(argp);

         // The a terms mix the body's direction with the orbit's inclination, and the x terms then
         // turn them by the argument of perigee.
         double a1 = zcosg * zcosh + zsing * zcosi * zsinh;
         double a3 = -zsing * zcosh + zcosg * zcosi * zsinh;
         double a7 = -zcosg * zsinh + zsing * zcosi * zcosh;
         double a8 = zsing * zsini;
         double a9 = zsing * zsinh + zcosg * zcosi * zcosh;
         double a10 = zcosg * zsini;
         double a2 = cosim * a7 + sinim * a8;
         double a4 = cosim * a9 + sinim * a10;
         double a5 = -sinim * a7 + cosim * a8;
         double a6 = -sinim * a9 + cosim * a10;

         double x1 = a1 * cosomm + a2 * sinomm;
         double x2 = a3 * cosomm + a4 * sinomm;
         double x3 = -a1 * sinomm + a2 * cosomm;
         double x4 = -a3 * sinomm + a4 * cosomm;
         double x5 = a5 * sinomm;
         double x6 = a6 * sinomm;
         double x7 = a5 * cosomm;
         double x8 = a6 * cosomm;

         BodyTerms b = new BodyTerms();

         b.Z31 = 12.0 * x1 * x1 - 3.0 * x3 * x3;
         b.Z32 = 24.0 * x1 * x2 - 6.0 * x3 * x4;
         b.Z33 = 12.0 * x2 * x2 - 3.0 * x4 * x4;
         b.Z1 = 2.0 * (3.0 * (a1 * a1 + a2 * a2) + b.Z31 * emsq) + betasq * b.Z31;
         b.Z2 = 2.0 * (6.0 * (a1 * a3 + a2 * a4) + b.Z32 * emsq) + betasq * b.Z32;
         b.Z3 = 2.0 * (3.0 * (a3 * a3 + a4 * a4) + b.Z33 * emsq) + betasq * b.Z33;
         b.Z11 = -6.0 * a1 * a5 + emsq * (-24.0 * x1 * x7 - 6.0 * x3 * x5);
         b.Z12 = -6.0 * (a1 * a6 + a3 * a5) + emsq * (-24.0 * (x2 * x7 + x1 * x8) - 6.0 * (x3 * x6 + x4 * x5));
         b.Z13 = -6.0 * a3 * a6 + emsq * (-24.0 * x2 * x8 - 6.0 * x4 * x6);
         b.Z21 = 6.0 * a2 * a5 + emsq * (24.0 * x1 * x5 - 6.0 * x3 * x7);
         b.Z22 = 6.0 * (a4 * a5 + a2 * a6) + emsq * (24.0 * (x2 * x5 + x1 * x6) - 6.0 * (x4 * x7 + x3 * x8));
         b.Z23 = 6.0 * a4 * a6 + emsq * (24.0 * x2 * x6 - 6.0 * x4 * x8);

         // S3 is cc itself, and S2, S4 and S1 are derived from it in that order.
         b.S3 = cc;
         b.S2 = -0.5 * b.S3 / rtemsq;
         b.S4 = b.S3 * rtemsq;
         b.S1 = -15.0 * em * b.S4;
         b.S5 = x1 * x3 + x2 * x4;
         b.S6 = x2 * x3 + x1 * x4;
         b.S7 = x2 * x4 - x1 * x3;

         return b;
      }

      /// <summary>
      /// One body's periodic coefficients: two of eccentricity, two of inclination, three of
      /// mean anomaly, three of argument of perigee and two of node. ze is the body's orbit
      /// eccentricity.
      /// </summary>
      private static double[] Periodics(BodyTerms b, double emsq, double ze)
      {
         // AddPeriodics reads this order by index: 0–1 eccentricity, 2–3 inclination, 4–6 mean
         // anomaly, 7–9 argument, 10–11 node.
         return new[]
         {
            2.0 * b.S1 * b.S6, 2.0 * b.S1 * b.S7,
            2.0 * b.S2 * b.Z12, 2.0 * b.S2 * (b.Z13 - b.Z11),
            -2.0 * b.S3 * b.Z2, -2.0 * b.S3 * (b.Z3 - b.Z1), -2.0 * b.S3 * (-21.0 - 9.0 * emsq) * ze,
            2.0 * b.S4 * b.Z32, 2.0 * b.S4 * (b.Z33 - b.Z31), -18.0 * b.S4 * ze,
            -2.0 * b.S2 * b.Z22, -2.0 * b.S2 * (b.Z23 - b.Z21)
         };
      }

      /// <summary>
      /// Adds one body's periodics at its mean anomaly zm to the sums of eccentricity,
      /// inclination, mean anomaly, argument of perigee and node.
      /// </summary>
      private static void AddPeriodics(double[] c, double zm, double ze, double[] sums)
      {
         // This is the well-known first-order true anomaly, mean anomaly plus 2e·sin. For the sun
         // at zm = π/2, zf = π/2 + 0.0335.
         double zf = zm + 2.0 * ze * Math.Sin(zm);
         double sinzf = Math.Sin(zf);
         // At zf = π/2, f2 = 0.25 and f3 = 0.
         double f2 = 0.5 * sinzf * sinzf - 0.25;
         double f3 = -0.5 * sinzf * Math.Cos(zf);

         sums[0] += c[0] * f2 + c[1] * f3;
         sums[1] += c[2] * f2 + c[3] * f3;
         sums[2] += c[4] * f2 + c[5] * f3 + c[6] * sinzf;
         sums[3] += c[7] * f2 + c[8] * f3 + c[9] * sinzf;
         sums[4] += c[10] * f2 + c[11] * f3;
      }

      /// <summary>
      /// Adds the lunar-solar secular rates to the mean elements and, for a resonant orbit,
      /// integrates the mean motion and mean anomaly from epoch to t minutes.
      /// </summary>
      public void Secular(double t, ref double em, ref double argpm, ref double inclm, ref double mm, ref double nodem,
                          ref double nm)
      {
         // The rates are linear in t, so a negative t, before epoch, subtracts.
         em += dedt * t;
         inclm += didt * t;
         argpm += domdt * t;
         nodem += dnodt * t;
         mm += dmdt * t;

         if (irez == 0)
         {
            return;
         }

         // Integration always restarts at epoch and steps toward t, forward or backward, so its
         // cost grows with |t|/720.
         double delt = (t > 0.0) ? StepP : -StepP;
         double atime = 0.0;
         double xli = xlamo;
         double xni = no;
         double xndt;
         double xnddt;
         double xldot;

         while (true)
         {
            // Rates are taken before the exit check, so the final partial step uses the rates at
            // the last atime.
            ResonanceRates(atime, xli, xni, out xndt, out xnddt, out xldot);

            // For t = 2000, steps are taken from atime 0 and 720, and the loop stops at 1440 with
            // ft = 560.
            if (Math.Abs(t - atime) < StepP)
            {
               break;
            }

            // A second-order Taylor step: the first derivative times delt plus the second
            // derivative times step²/2.
            xli += xldot * delt + xndt * Step2;
            xni += xndt * delt + xnddt * Step2;
            atime += delt;
         }

         double ft = t - atime;
         double xl = xli + xldot * ft + xndt * ft * ft * 0.5;
         // The sidereal time at t, advanced from gsto by Rptim per minute.
         double theta = (gsto + t * Rptim) % TwoPi;

         nm = xni + xndt * ft + xnddt * ft * ft * 0.5;
         // The mean anomaly is rebuilt by undoing the terms xlamo added. For one-day orbits these
         // are node, argument and −θ; for twelve-hour orbits, twice the node and −2θ. nodem and
         // argpm already include the secular rates added above.
         mm = (irez == 1) ? xl - nodem - argpm + theta : xl - 2.0 * nodem + 2.0 * theta;
      }

      /// <summary>
      /// Rates of the resonance integrator at atime: dn/dt, d²n/dt² and dλ/dt.
      /// </summary>
      private void ResonanceRates(double atime, double xli, double xni, out double xndt, out double xnddt,
                                  out double xldot)
      {
         // xldot is the same formula in both cases.
         xldot = xni + xfact;

         if (irez == 1)
         {
            const double fasx2 = 0.13130908;
            const double fasx4 = 2.8843198;
            const double fasx6 = 0.37448087;

            // Three harmonics of the angle with fixed phase offsets. xnddt is the chain-rule
            // derivative of xndt: each harmonic's cosine times its multiple, all times xldot.
            xndt = del1 * Math.Sin(xli - fasx2) + del2 * Math.Sin(2.0 * (xli - fasx4)) +
                   del3 * Math.Sin(3.0 * (xli - fasx6));
            xnddt = (del1 * Math.Cos(xli - fasx2) + 2.0 * del2 * Math.Cos(2.0 * (xli - fasx4)) +
                     3.0 * del3 * Math.Cos(3.0 * (xli - fasx6))) * xldot;
            return;
         }

         const double g22 = 5.7686396;
         const double g32 = 0.95240898;
         const double g44 = 1.8014998;
         const double g52 = 1.0508330;
         const double g54 = 4.4108898;

         double xomi = argpo + argpdot * atime;
         double x2omi = xomi + xomi;
         double x2li = xli + xli;

         xndt = d2201 * Math.Sin(x2omi + xli - g22) + d2211 * Math.Sin(xli - g22) +
                d3210 * Math.Sin(xomi + xli - g32) + d3222 * Math.Sin(-xomi + xli - g32) +
                d4410 * Math.Sin(x2omi + x2li - g44) + d4422 * Math.Sin(x2li - g44) +
                d5220 * Math.Sin(xomi + xli - g52) + d5232 * Math.Sin(-xomi + xli - g52) +
                d5421 * Math.Sin(xomi + x2li - g54) + d5433 * Math.Sin(-xomi + x2li - g54);
         // The 44xx and 54xx terms carry twice the angle, so their derivatives gain a factor of 2.
         xnddt = (d2201 * Math.Cos(x2omi + xli - g22) + d2211 * Math.Cos(xli - g22) +
                  d3210 * Math.Cos(xomi + xli - g32) + d3222 * Math.Cos(-xomi + xli - g32) +
                  d5220 * Math.Cos(xomi + xli - g52) + d5232 * Math.Cos(-xomi + xli - g52) +
                  2.0 * (d4410 * Math.Cos(x2omi + x2li - g44) + d4422 * Math.Cos(x2li - g44) +
                         d5421 * Math.Cos(xomi + x2li - g54) + d5433 * Math.Cos(-xomi + x2li - g54))) * xldot;
      }

      /// <summary>
      /// Adds the lunar-solar periodics at t minutes to the elements. Below 0.2 rad of
      /// inclination the node and argument are corrected together (Lyddane), keeping the node
      /// on the same turn as before.
      /// </summary>
      public void Periodic(double t, ref double ep, ref double inclp, ref double nodep, ref double argpp, ref double mp)
      {
         // The sums start fresh on each call, and the sun and moon add into the same five slots.
         double[] sums = new double[5];

         AddPeriodics(sunPeriodics, zmos + Zns * t, Zes, sums);
         AddPeriodics(moonPeriodics, zmol + Znl * t, Zel, sums);

         double pe = sums[0];
         double pinc = sums[1];
         double pl = sums[2];
         double pgh = sums[3];
         double ph = sums[4];

         inclp += pinc;
         ep += pe;

         double sinip = Math.Sin(inclp);
         double cosip = Math.Cos(inclp);

         // 0.2 rad is about 11.5 degrees. Above it, the node term is divided by sin i and the
         // argument loses cos i times that node term.
         if (inclp >= 0.2)
         {
            ph /= sinip;
            pgh -= cosip * ph;
            argpp += pgh;
            nodep += ph;
            mp += pl;
            return;
         }

         double sinop = Math.Sin(nodep);
         double cosop = Math.Cos(nodep);
         double alfdp = sinip * sinop + ph * cosop + pinc * cosip * sinop;
         double betdp = sinip * cosop - ph * sinop + pinc * cosip * cosop;

         // The node is reduced before it enters xls, so xls and xnoh use the same turn.
         nodep %= TwoPi;

         // xls, the sum of mean anomaly, argument and cos i times node with their periodics, stays
         // well defined near zero inclination. The argument is recovered from it once the node is
         // recomputed.
         double xls = mp + argpp + cosip * nodep + pl + pgh - pinc * nodep * sinip;
         double xnoh = nodep;

         // Atan2 returns the new node in −π to π.
         nodep = Math.Atan2(alfdp, betdp);

         // If the new node lands a turn away from the reduced old one, it is shifted by 2π. Old
         // 6.2 and new −0.05 differ by 6.25 > π, so the new node becomes 6.2332.
         if (Math.Abs(xnoh - nodep) > Math.PI)
         {
            nodep += (nodep < xnoh) ? TwoPi : -TwoPi;
         }

         mp += pl;
         // The argument comes from xls after mp has received its periodic term.
         argpp = xls - mp - cosip * nodep;
      }
   } // class
} // ns
