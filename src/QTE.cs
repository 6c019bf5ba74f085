/*
 * Quick-time event built from "x,y,delay,duration" parsed with the invariant culture, so a dot is
 * the decimal mark; extra fields are ignored.
 */
using UnityEngine;
using System.Globalization;

[System.Serializable]
public class QTE {

    public float _X;
    public float _Y;
    public float _DELAY;
    public float _DURATION;
    public bool tapped;

	public QTE(string c){
		string[] split=c.Split(new char[]{','});
		_X = float.Parse(split[0], CultureInfo.InvariantCulture);
		_Y = float.Parse(split[1], CultureInfo.InvariantCulture);
		_DELAY = float.Parse(split[2], CultureInfo.InvariantCulture);
		_DURATION = float.Parse(split[3], CultureInfo.InvariantCulture);
		tapped = false;
	}
}
