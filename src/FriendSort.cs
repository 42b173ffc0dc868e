/*
 * A friend key pairs a pin with an integral score and a status, and the two comparers sort keys by
 * integral descending, or by status descending and then integral descending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendKey  {
	string pin;
	int integral;
	int status;

	public FriendKey(){}
	/// <summary>
	/// Status is left at its default of 0 here.
	/// </summary>
	public FriendKey(string pin,int integral){
		this.pin = pin;
		this.integral = integral;
	}

	public string Pin {
		get {
			return pin;
		}
		set {
			pin = value;
		}
	}

	public int Integral {
		get {
			return integral;
		}
		set {
			integral = value;
		}
	}

	public int Status {
		get {
			return status;
		}
		set {
			status = value;
		}
	}
}

public class FriendSortByIntegral : IComparer<FriendKey>
{
	public int Compare(FriendKey x, FriendKey y)  
	{  	
		// Arguments are reversed to sort descending: x=50, y=80 gives 80.CompareTo(50) > 0, so the
		// 80 key sorts first.
		int xy = y.Integral.CompareTo(x.Integral);
		// Ties return 1 instead of 0, so two keys are never reported as equal.
		return xy==0?1:xy;
	}
}

public class FriendSortByOnline : IComparer<FriendKey>
{
	public int Compare(FriendKey x, FriendKey y)  
	{  
		int xy = y.Status.CompareTo(x.Status);
		if (xy == 0) {
			xy = y.Integral.CompareTo (x.Integral);
			return xy==0?1:xy;
		}
		return xy;
	}
}
