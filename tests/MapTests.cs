using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class MapTests : GameTest {
	readonly ITestOutputHelper output;
	public MapTests(ITestOutputHelper output) { this.output = output; }

	[Fact]
	public void Smoke() {
		Engine.LoadScene("horizontal-levels-map");
		Engine.Run(2f);
		foreach (var e in Engine.Exceptions) output.WriteLine(e.ToString());
		Engine.LoadScene("levels-map");
		Engine.Run(2f);
		foreach (var e in Engine.Exceptions) output.WriteLine(e.ToString());
		foreach (var t in Host.Texts()) output.WriteLine(t);
		NoExceptions();
	}
}
