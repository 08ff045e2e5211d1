// Stand-in for the remote translation web service whose v2 HTTP API TranLang calls
// (http://api.microsofttranslator.com/v2/Http.svc/...), which cannot be reached here. It answers
// GetLanguagesForTranslate, Detect and Translate from a small word table, each body written by
// DataContractSerializer. Start it with --urls http://127.0.0.1:PORT and run TranLang with
// http_proxy=http://127.0.0.1:PORT; it routes on the path of the full address that it is sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public class Translator
{
    // The languages that the service offers, in the order of the columns of Words.
    static readonly List<string> Codes = new List<string> { "en", "fr", "de", "es" };

    // One row of equivalent words a row.
    static readonly string[][] Words =
    {
        new string[] { "the", "le", "der", "el" },
        new string[] { "cat", "chat", "Katze", "gato" },
        new string[] { "dog", "chien", "Hund", "perro" },
        new string[] { "and", "et", "und", "y" },
        new string[] { "hello", "bonjour", "hallo", "hola" },
        new string[] { "world", "monde", "Welt", "mundo" },
    };

    public static void Main(string[] aArgs)
    {
        Build(aArgs).Run();
    }

    public static WebApplication Build(string[] aArgs)
    {
        WebApplication App = WebApplication.Create(aArgs);
        App.MapGet("/v2/Http.svc/GetLanguagesForTranslate", () => Serialized(Codes));
        App.MapGet("/v2/Http.svc/Detect", (HttpRequest Req) =>
        {
            int vLanguage = DetectLanguage(Req.Query["text"]);
            return vLanguage < 0 ? Results.BadRequest() : Serialized(Codes[vLanguage]);
        });
        App.MapGet("/v2/Http.svc/Translate", (HttpRequest Req) =>
        {
            string vText = Req.Query["text"];
            string vFrom = Req.Query["from"];
            // An empty from asks for the source language to be detected.
            int vFromColumn = string.IsNullOrEmpty(vFrom) ? DetectLanguage(vText) : Codes.IndexOf(vFrom);
            int vToColumn = Codes.IndexOf(Req.Query["to"]);
            if (vFromColumn < 0 || vToColumn < 0)
                return Results.BadRequest();
            // Words outside the table, spaces, punctuation and line breaks stay as they are.
            return Serialized(Regex.Replace(vText ?? "", @"\w+", Word => FindRow(Word.Value, vFromColumn)?[vToColumn] ?? Word.Value));
        });
        return App;
    }

    /// <summary>
    /// The column of the language with the most words of the text in the table; -1 when the
    /// table holds none of them.
    /// </summary>
    static int DetectLanguage(string PassedText)
    {
        int[] vCounts = new int[Codes.Count];
        foreach (Match Word in Regex.Matches(PassedText ?? "", @"\w+"))
            for (int vColumn = 0; vColumn < Codes.Count; vColumn++)
                if (FindRow(Word.Value, vColumn) != null) vCounts[vColumn]++;

        int vBest = 0;
        for (int vColumn = 1; vColumn < Codes.Count; vColumn++)
            if (vCounts[vColumn] > vCounts[vBest]) vBest = vColumn;
        return vCounts[vBest] == 0 ? -1 : vBest;
    }

    // The row whose word in the given column is this word, without regard to case; null if none.
    static string[] FindRow(string PassedWord, int PassedColumn)
    {
        foreach (string[] Row in Words)
            if (string.Equals(Row[PassedColumn], PassedWord, StringComparison.OrdinalIgnoreCase)) return Row;
        return null;
    }

    static IResult Serialized(object PassedValue)
    {
        MemoryStream vBody = new MemoryStream();
        new DataContractSerializer(PassedValue.GetType()).WriteObject(vBody, PassedValue);
        return Results.Bytes(vBody.ToArray(), "application/xml");
    }
}
