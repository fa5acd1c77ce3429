/*
 * Checks one structural profile under gravity and wind. It turns the wind speed into a pressure,
 * takes the largest of several factored load combinations, and derives a midspan moment, a
 * required section ratio and a service deflection. These are compared with the material's capacity
 * and a span/240 limit. It also works back to the wind speed the section could carry. Results go
 * onto the profile, which is coloured by its deflection margin, and are also returned as an
 * anonymous object.
 */
using System;
using System.Linq;
using UnityEngine;

public partial class StructureController : MonoBehaviour
{
    public dynamic CalcProfile(double windspeed, StructureProfile profile,dynamic material)
    {
        double peso = profile.load;
        double f_seguridad = 2;
        double longtotal = profile.getLenght();
        double longsoportada = profile.getSupportingLenght();
        // Converts km/h to m/s, squares it and scales the result; for example, 36 km/h gives 10
        // m/s, so 0.613 × 100 / 10 = 6.13.
        double daPresionB = 0.613 * ((Math.Pow(windspeed * 1000 / 3600, 2)) / 10);
        Debug.Log("wind:" + daPresionB);
        int fC_P = 1;
        // With the angle at 0, cosine is 1 and sine is 0, so every _1 component is zero.
        int angulo = 0;
        double coseno = Math.Cos(angulo * Math.PI / 180.0);
        double seno = Math.Sin(angulo * Math.PI / 180.0);
        double F_SEI_W_1 = 1.4 * peso * fC_P * seno;
        double F_SEI_W_2 = 1.4 * peso * fC_P * coseno;
        double F_SEIPWI_W_1 = (1.2 * peso + 1.5 * daPresionB) * fC_P * seno;
        double F_SEIPWI_W_2 = (1.2 * peso + 1.5 * daPresionB) * fC_P * coseno;
        double F_SEWI_W_1 = (1.2 * peso + 0.5 * daPresionB) * fC_P * seno;
        double F_SEWI_W_2 = (1.2 * peso + 0.5 * daPresionB) * fC_P * coseno;
        double F_SEWPP1_W_1 = (1.2 * peso + 1 * daPresionB) * fC_P * seno;
        double F_SEWPP1_W_2 = (1.2 * peso + 1 * daPresionB) * fC_P * coseno;
        double F_SE1U_W_1 = 1.2 * peso * fC_P * seno;
        double F_SE1U_W_2 = 1.2 * peso * fC_P * coseno;
        double F_SE1W_W_1 = (0.9 * peso + 1.6 * daPresionB) * fC_P * seno;
        double F_SE1W_W_2 = (0.9 * peso + 1.6 * daPresionB) * fC_P * coseno;
        double F_SE1PPW_W_1 = (1 * peso + 0.75 * daPresionB) * fC_P * seno;
        double F_SE1PPW_W_2 = (1 * peso + 0.75 * daPresionB) * fC_P * coseno;
        // The maximum is taken in float precision, so each combination is narrowed before it is
        // compared.
        double wu1 = Mathf.Max((float)F_SEI_W_1, (float)F_SEIPWI_W_1, (float)F_SEWI_W_1, (float)F_SEWPP1_W_1, (float)F_SE1U_W_1, (float)F_SE1W_W_1, (float)F_SE1PPW_W_1);
        double wu2 = Mathf.Max((float)F_SEI_W_2, (float)F_SEIPWI_W_2, (float)F_SEWI_W_2, (float)F_SEWPP1_W_2, (float)F_SE1U_W_2, (float)F_SE1W_W_2, (float)F_SE1PPW_W_2);
        // The governing combination is spread over half the supported length.
        double wu = longsoportada / f_seguridad * wu2 / fC_P;
        // Midspan moment of a simply supported span under uniform load: w·L²/8.
        double MU = wu * Math.Pow(longtotal, 2) / 8;
        dynamic phiMn = 0.9 * material.modulusX * fy / 100;
        dynamic sxxrequerido = MU / phiMn;
        double irequerida = longsoportada / f_seguridad * wu1 / fC_P * Math.Pow(longtotal, 2) / 8;
        dynamic iratio = irequerida / phiMn;
        dynamic interaccion = iratio + sxxrequerido;
        double longtributaria = longsoportada / f_seguridad;
        dynamic inercia = material.inertiaX;
        double MUservicio = (peso + daPresionB) * longtributaria * Math.Pow(longtotal, 2) / 8;
        dynamic d1 = MUservicio * 100 * Math.Pow(longtotal * 100, 2) / (9.6 * inercia * young);
        // The allowed deflection is the span converted to centimetres and divided by 240; a 6 m
        // span allows 600 / 240 = 2.5.
        double d2 = longtotal * 100 / 240;
        dynamic relationtoSalfety = d1 / d2;
        double react = wu * longtotal / 2;
        dynamic wn = phiMn * 8 / Math.Pow(longtotal, 2) * 0.89;
        dynamic vientoP1 = (wn / longtributaria / coseno - 1.2 * peso - 1.6 * peso) / 0.5;
        dynamic vientoP2 = (wn / longtributaria / coseno - 1.2 * peso - 0.5 * peso) / 1;
        dynamic vientoP3 = (wn / longtributaria / coseno - 0.9 * peso) / 1.3;
        // Square root of the smallest permitted pressure; a negative minimum permits no wind.
        float velViento = Mathf.Sqrt(Mathf.Max(0f, Mathf.Min(new float[] { (float)vientoP1, (float)vientoP2, (float)vientoP3 }))*10/0.613f);
        float convm = 0.2777778f;
        // Dividing by 0.2777778 converts m/s to km/h before one is subtracted.
        float velVientoKmh= velViento / convm - 1;
        string check = "CHECKS";
        // The interaction test runs first, so a FAIL hides any deflection result.
        if(interaccion > 1)
        {
            check = "FAIL";
        }
        else if (d1 > d2)
        {
            check= "DEFLECTS";
        }
        // The status above uses the unrounded limit, but the stored value, the colour test and the
        // returned value all use this rounded one.
        d2 = Math.Round(d2 * 100) / 100;
        profile.SSIx =Convert.ToSingle (sxxrequerido);
        profile.SSIy = Convert.ToSingle (iratio);
        profile.SSIt = Convert.ToSingle (interaccion);
        profile.Wy = Convert.ToSingle(wu);
        profile.Alimit = Convert.ToSingle(d2);
        profile.AuDl = Convert.ToSingle(d1);
        profile.Ise1 = Convert.ToSingle(relationtoSalfety);
        profile.react =Convert.ToSingle(react) ;
        profile.check = check;
        profile.velViento = velVientoKmh;
        // Green means deflection is below 90% of the limit; with a limit of 2.5, a deflection of
        // 2.3 is past 2.25 and gives yellow.
        if (d1 < d2 * 0.9)
        {
            profile.setColorProfile(Color.green);
        }else
        {
            if (d1 < d2)
            {
                profile.setColorProfile(Color.yellow);
            }
            else
            {
                profile.setColorProfile(Color.red);
            }
        }
        // The returned keys differ from the profile fields that hold the same values.
        var calc = new
        {
            Ixx = sxxrequerido,
            Izz = iratio,
            Sxx = interaccion,
            Wu = wu,
            Adeflect = d2,
            Deflect = d1,
            C = relationtoSalfety,
            react = react,
            check = check,
            vwind = velVientoKmh
        };
        
        Debug.Log(calc);
        return calc;
        
    }
}
