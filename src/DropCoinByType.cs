/*
 * Serializable coin counts per tier; numberOfCoin sums all four.
 */
using System;
using UnityEngine;

[Serializable]
	public struct DropCoinByType
	{
		public int bronze;
		public int silver;
		public int gold;
		public int pouch;
		public int numberOfCoin {get{return bronze + silver + gold + pouch;}} 
	};
