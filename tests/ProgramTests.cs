using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

// Runs TranLang as a user does, through Program.Main with the console captured. The tests that
// capture the console stay in this one class, since xunit runs classes in parallel.
public class ProgramTests
{
    // Private.FatalError is static and never cleared; a new process starts with it false.
    static string Run(params string[] aArgs)
    {
        Private.FatalError = false;
        StringWriter vOut = new StringWriter();
        TextWriter vConsole = Console.Out;
        Console.SetOut(vOut);
        try
        {
            Program.Main(aArgs);
        }
        finally
        {
            Console.SetOut(vConsole);
        }
        return vOut.ToString();
    }

    [Fact]
    public void NoArgumentOrMoreThanFourPrintsTheSyntax()
    {
        Assert.StartsWith("Syntax:", Run());
        Assert.StartsWith("Syntax:", Run("a", "b", "c", "d", "e"));
    }

    [Fact]
    public void SpecificCulturesOfALanguage()
    {
        Dictionary<string, string> vCultures = Program.GetSpecificCultures("en");
        Assert.Contains("en-US", vCultures.Keys);
        Assert.Contains("en-GB", vCultures.Keys);
        Assert.DoesNotContain("fr-FR", vCultures.Keys);
    }
}
