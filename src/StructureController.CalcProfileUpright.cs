/*
 * Checks an upright profile against a reaction and a Wy load taken from calcResult. It compares a
 * factored moment with a reduced section capacity, and a computed deflection with a span/240
 * limit. It then back-calculates three values from that capacity and keeps the smallest to derive
 * the rounded critPost figure.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class StructureController : MonoBehaviour
{
	public dynamic CalcProfileUpright (double windspeed, double deadload, double afferenceDivision, double length, double supportingLength, dynamic profile, dynamic calcResult) {
		int print = 1;
	
		float deflect = 0f;
		dynamic force = calcResult.react * 0.1;
		float rx = this.fy;
		dynamic fz = profile.area * rx * 0.85;
		// The factored moment is 1.6 × force × L × L/2, where force is a tenth of
		// calcResult.react.
		dynamic mcr = 1.6 * force * length * (length / 2);
		dynamic fy = 0.85 * profile.area * rx;
		dynamic Z = profile.Zxx * rx / 100;
		dynamic capacity = Z * 0.9;
		dynamic ratio = mcr / capacity;
		dynamic load = 0.2 * calcResult.Wy;
		dynamic deflection = load * Math.Pow(length * 100, 3) / (3 * profile.Ixx * print);
		double half = length / 2;
		dynamic slenderness = 1.2 * half * 100 / Math.Sqrt(profile.Ixx / profile.area);
		dynamic moment = 0.9 * (Z * 0.9);
		dynamic q = moment / (1.6 * length * (length / 2));
		dynamic w = q / 0.1;
		dynamic re_mtopz = w * 2 / supportingLength;
		// The limit is the length in cm over 240, rounded to two decimals; a length of 3 gives
		// 300/240 = 1.25.
		deflect = (float) Math.Round(length * 100 / 240 * 100) / 100;
		string checks = "CHECKS";
		// A strength failure takes precedence, so DEFLECTS is reported only when the ratio is at
		// most 1.
		if (ratio > 1) {
			checks = "FAIL";
		} else if (deflection > deflect) {
			checks = "DEFLECTS";
		};
		dynamic qTop = capacity / (length * (length / 2) * 1.6) / 0.1;
		dynamic re_mbz = qTop * 2 / supportingLength;
		// Zeroing rx makes the angle 0, so coseno is 1 and seno is 0.
		rx = 0;
		double coseno = Math.Cos((rx * Math.PI) / 180);
		double seno = Math.Sin((rx * Math.PI) / 180);
		dynamic re_V = Math.Abs((re_mtopz / (supportingLength / afferenceDivision) / coseno - 1.2 * deadload - 0) / 0.5);
		dynamic re_ptopz = Math.Abs((re_mtopz / (supportingLength / afferenceDivision) / coseno - 1.2 * deadload - 0) / 1);
		dynamic re_pbtopz = Math.Abs((re_mtopz / (supportingLength / afferenceDivision) / coseno - 0.9 * deadload) / 1.3);
		Debug.Log("---------Calculo postes--------");
		Debug.Log(re_pbtopz);
		Debug.Log(re_ptopz);
		Debug.Log(re_V);
		// The smallest of the three values governs critPost.
		dynamic critical = Mathf.Min((float)re_V, (float)re_ptopz, (float)re_pbtopz);
		Debug.Log(critical);
		dynamic critPost = Math.Round(Math.Sqrt(critical * 10 / 0.613) / 0.2777778);
		// react holds the deflection limit, post the computed deflection, top the ratio, and
		// bottom the incoming reaction.
		var calc = new {
			react = deflect,
			post = deflection,
			top = ratio,
			bottom = calcResult.react,
			checks = checks,
			critPost = critPost,
		};
		Debug.Log(calc);
		return calc;
	}
}
