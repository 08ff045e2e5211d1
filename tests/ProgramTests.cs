using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Xunit;

// Runs TranLang as a user does, through Program.Main with the console captured. The tests that
// capture the console stay in this one class, since xunit runs classes in parallel.
public class ProgramTests
{
    readonly string vFolder = Directory.CreateTempSubdirectory().FullName;

    // Starts the stand-in of stubs/ on a free loopback port; the default proxy sends the
    // program's requests to it, as http_proxy does for a user's run.
    static ProgramTests()
    {
        WebApplication App = Translator.Build(new string[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
        App.StartAsync().Wait();
        WebRequest.DefaultWebProxy = new WebProxy(App.Urls.First());
    }

    string InFolder(string PassedName, string PassedText = null)
    {
        string vPath = Path.Combine(vFolder, PassedName);
        if (PassedText != null) File.WriteAllText(vPath, PassedText);
        return vPath;
    }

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

    [Fact]
    public void ListsTheLanguagesSortedByCodeToAnExistingFile()
    {
        string vTarget = InFolder("languages.txt", "");
        Run(vTarget);
        Assert.Equal("German = de\r\nEnglish = en\r\nSpanish = es\r\nFrench = fr\r\n", File.ReadAllText(vTarget));
    }

    [Fact]
    public void DetectsTheLanguageOfAText()
    {
        Assert.Equal("French = fr", Run("le chat et le chien").Trim());
        // A detected code that the loaded language list lacks is still named.
        Program.dLanguageCode2Name.Remove("fr");
        Assert.Equal("French = fr", Program.DetectString("le chat et le chien"));
    }

    [Fact]
    public void DetectsTheLanguageOfAFile()
    {
        string vTarget = InFolder("language.txt");
        Run(InFolder("source.txt", "Der Hund und die Katze."), vTarget);
        Assert.Equal("German = de", File.ReadAllText(vTarget));
    }

    [Fact]
    public void TranslatesATextFromItsDetectedLanguage()
    {
        Assert.Equal("hola mundo", Run("hello world", "es").Trim());
    }

    [Fact]
    public void TranslatesAFileFromItsDetectedLanguage()
    {
        string vTarget = InFolder("translation.txt");
        Run(InFolder("source.txt", "Der Hund und die Katze.\nHallo Welt"), "English", vTarget);
        Assert.Equal("the dog and die cat.\nhello world", File.ReadAllText(vTarget));
    }

    [Fact]
    public void TranslatesATextFromAGivenLanguage()
    {
        Assert.Equal("le chien et le chat", Run("English", "the dog and the cat", "fr").Trim());
    }

    [Fact]
    public void TranslatesAFileFromAGivenLanguage()
    {
        string vTarget = InFolder("translation.txt");
        Run("fr", InFolder("source.txt", "bonjour le monde"), "de", vTarget);
        Assert.Equal("hallo der Welt", File.ReadAllText(vTarget));
    }

    [Fact]
    public void AnUnknownTargetLanguageGivesNoResultAndLeavesTheTargetFile()
    {
        Assert.Equal("", Run("hello world", "xx").Trim());
        Assert.True(Private.FatalError);
        string vTarget = InFolder("translation.txt", "kept");
        Run(InFolder("source.txt", "hello world"), "xx", vTarget);
        Assert.Equal("kept", File.ReadAllText(vTarget));
    }
}
