using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest {
	[Fact]
	public void Explore() {
		Engine.LoadScene("shop");
		Engine.Run(1f);
		foreach (var t in Host.Texts()) Console.WriteLine("T " + t);
		foreach (var e in Engine.Exceptions) Console.WriteLine("E " + e);
		foreach (var l in Engine.Log) Console.WriteLine("L " + l);
	}
}
