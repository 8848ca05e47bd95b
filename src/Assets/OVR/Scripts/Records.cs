/*
 * Plain data records that pair a category with a message. RangedRecord adds a value with its min
 * and max bounds. FixRecord adds a fix delegate, the object it targets, button labels and a
 * completion flag.
 */
using System;
using UnityEngine;

namespace Assets.OVR.Scripts
{
	public class Record {
		public Record(string cat, string msg) {
			category = cat;
			message = msg;
		}

		public string category;
		public string message;
	}

	public class RangedRecord : Record {
		public RangedRecord(string cat, string msg, float val, float minVal, float maxVal) : base(cat, msg)
		{
			value = val;
			min = minVal;
			max = maxVal;
		}

		public float value;
		public float min, max;
	}

	public class FixRecord : Record {
		/// <summary>
		/// A new FixRecord always starts with complete set to false; nothing here sets it to true.
		/// </summary>
		public FixRecord(string cat, string msg, FixMethodDelegate fix, UnityEngine.Object target, string[] buttons) : base(cat, msg) {
			buttonNames 		= buttons;
			fixMethod			= fix;
			targetObject		= target;
			complete 			= false;
		}

		public FixMethodDelegate 	fixMethod;
		public UnityEngine.Object 	targetObject;
		public string[] 			buttonNames;
		public bool 				complete;
	}
}
