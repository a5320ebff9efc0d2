// The start: the example's scene, run as `dotnet run --project example` runs it.
using System;
using System.IO;
using Xunit;

public class ExampleTests : SceneTest
{
    [Fact]
    public void TheExampleShowsTheFirstModelThenTheSecondAfterTheSwipeThenTheFirstAfterTheArrow()
    {
        // Main's console output is captured and restored in finally, even if Main throws, so later
        // tests write to the real console again. Each non-empty line is one step of the example.
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try { Program.Main(); }
        finally { Console.SetOut(console); }

        Assert.Equal(new[]
        {
            "marker found: model shown Lamp_A(Clone)",
            "two-finger swipe to the left: model shown Lamp_B(Clone)",
            "left arrow clicked: model shown Lamp_A(Clone)",
        }, output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }
}
