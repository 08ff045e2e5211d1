/*
 * A command-line tool that calls a remote translation web service over HTTP. Main picks a mode
 * from the argument count and from whether the first argument names an existing file, then lists
 * the supported languages, detects the language of a text, or translates text.
 * SetLanguageDictionaries must run first, because it fills the two static maps that turn a
 * language name typed by the user into the service's code and that DetectString uses to name a
 * detected code. Each service call builds a GET URL with the shared appId and reads an
 * XML-serialized reply with DataContractSerializer. On any exception it sets Private.FatalError
 * instead of throwing.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Globalization;
using System.Net ;

    public class Program
	{
    /// <summary>
    /// Keys are service language codes and values are their display names. Both maps compare keys
    /// case-insensitively under the current culture, so a user may type a language name in any
    /// case.
    /// </summary>
    public static Dictionary<string, string> dLanguageCode2Name;
    /// <summary>
    /// The reverse of dLanguageCode2Name. An argument that is not a known name is passed on
    /// unchanged and used as a code.
    /// </summary>
    public static Dictionary<string, string> dLanguageName2Code;

    public static void Main(string[] aArgs)
	{
    int vArgs = aArgs.Length;
    string vTranslationFrom = "";
    string vTranslationTo = "";
    string vTranslationFile = "";
    string vTranslationText = "";
    string vTranslation = "";

    // No arguments, or more than four, only prints the syntax: the dictionaries are not loaded and
    // no service call is made.
    if (vArgs == 0 || vArgs >4)
		{
		Console.WriteLine("Syntax:");

		Console.WriteLine("To translate text from a source to target language,");
		Console.WriteLine("TranLang.exe SourceLanguage SourceFile TargetLanguage TargetFile");
		Console.WriteLine("or to do the same except detect and omit the SourceLanguage");
		Console.WriteLine("TranLang.exe SourceFile TargetLanguage TargetFile");
		Console.WriteLine("or to detect and report the SourceLanguage");
		Console.WriteLine("TranLang.exe SourceFile TargetFile");
		Console.WriteLine("or to report a list of languages and codes,");
		Console.WriteLine("TranLang.exe TargetFile");
		Console.WriteLine("To work with console- rather than file-based input and output, replace the name of SourceFile with actual SourceText, and omit the TargetFile");
		}
	else
		{
		// Loaded before any mode so that name-to-code lookups work. If this fails it sets
		// FatalError, every later call returns empty, and Main ends with the error message.
		SetLanguageDictionaries();

		switch (vArgs)
			{
			case 1:  // TranLang.exe TargetFile
				// An existing file given as the only argument is the target: it is overwritten
				// with the language list, one "Name = code" line per code. Otherwise the argument
				// is text, and its detected language is printed.
				if (File.Exists(aArgs[0]) )
					{
					vTranslationFile = aArgs[0];
					List<string> Keys = new List<string>(dLanguageCode2Name.Keys);
         			 // Sort uses the default culture-aware string comparison, so lines are ordered
         			 // by code, not by name.
         			 Keys.Sort();
					foreach (string Key in Keys)
						{
							string Name = dLanguageCode2Name[Key];
		            		vTranslation = vTranslation+Name+" = "+Key+"\r\n";
  						 }
 					}
				else
					{ // Argument is text to identify the language of
					vTranslationText = aArgs[0];
			        vTranslation = DetectString(vTranslationText);
					}
			break;

			case 2:  // Source file, TranslationFile
				// If the first argument is an existing file, its contents are detected and the
				// result is written to the second path. Otherwise the pair is text and a target
				// language, translated with an empty source language and printed.
				if (File.Exists(aArgs[0]) )
					{
					vTranslationFile = aArgs[0];
					vTranslationText = File.ReadAllText(vTranslationFile);
			        vTranslation = DetectString(vTranslationText);
					vTranslationFile = aArgs[1] ;
					}
				else
					{
					vTranslationText = aArgs[0];
					vTranslationTo = aArgs[1];
					if (dLanguageName2Code.ContainsKey(vTranslationTo)) vTranslationTo = dLanguageName2Code[vTranslationTo];
		            vTranslation = TranslateString(vTranslationText, vTranslationFrom, vTranslationTo);
					}
				break;

			case 3: // TranLang.exe SourceFile TargetLanguage TargetFile /// TranLang.exe SourceLanguage Text TargetLanguage
				// The existing-file test chooses file mode, which writes to the third path, or
				// text mode, where the first argument is the source language and the result is
				// printed.
				if (File.Exists(aArgs[0]) )
					{
					vTranslationFile = aArgs[0];
					vTranslationText = File.ReadAllText(vTranslationFile);
					vTranslationTo = aArgs[1];
		            if (dLanguageName2Code.ContainsKey(vTranslationTo)) vTranslationTo = dLanguageName2Code[vTranslationTo];
					vTranslationFile = aArgs[2] ;
		            vTranslation = TranslateString(vTranslationText, vTranslationFrom, vTranslationTo);					
					}
				else
					{
					vTranslationFrom = aArgs[0];
		            if (dLanguageName2Code.ContainsKey(vTranslationFrom)) vTranslationFrom = dLanguageName2Code[vTranslationFrom];
					vTranslationText = aArgs[1];
					vTranslationTo = aArgs[2];
		            if (dLanguageName2Code.ContainsKey(vTranslationTo)) vTranslationTo = dLanguageName2Code[vTranslationTo];
		            vTranslation = TranslateString(vTranslationText, vTranslationFrom, vTranslationTo);
					}
				break ;

			// This case never tests File.Exists: a missing source file makes File.ReadAllText
			// throw, and nothing here catches it.
			case 4: // TranLang.exe SourceLanguage SourceFile TargetLanguage TargetFile
				vTranslationFrom = aArgs[0];
				if (dLanguageName2Code.ContainsKey(vTranslationFrom)) vTranslationFrom = dLanguageName2Code[vTranslationFrom];
				vTranslationFile = aArgs[1];
				vTranslationText = File.ReadAllText(vTranslationFile);
				vTranslationTo = aArgs[2];
				if (dLanguageName2Code.ContainsKey(vTranslationTo)) vTranslationTo = dLanguageName2Code[vTranslationTo];
				vTranslationFile = aArgs[3] ;
            	vTranslation = TranslateString(vTranslationText, vTranslationFrom, vTranslationTo);
				break ;
			}
		// A failed service call sets Private.FatalError: an error is shown and no file is written.
		// Otherwise an empty file path means console output; cases that keep vTranslationFile
		// empty print, the others overwrite the named file.
		if (Private.FatalError == true)
			Console.Error.WriteLine("Error: a call to the translation service failed.");
		else if (vTranslationFile == "")
			Console.WriteLine(vTranslation);
		else
			File.WriteAllText(vTranslationFile, vTranslation);
		}
	}

	    /// <summary>
	    /// Collects specific cultures whose parent name or two-letter ISO language name equals the
	    /// code; for example "fr" matches "fr-FR" and "fr-CA". Key and value are both the culture
	    /// name, and the else-if keeps one culture from being added twice. The == tests are
	    /// case-sensitive, unlike the dictionary returned.
	    /// </summary>
	    public static Dictionary<string, string> GetSpecificCultures(string PassedLanguageCode)
        {
            //
            //  Get a dictionary of culture codes that match the given language
            //
            Dictionary<string, string> dcc = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

            foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                if (ci.Parent.Name == PassedLanguageCode)
                {
                    dcc.Add(ci.Name, ci.Name);
                }
                else if (ci.TwoLetterISOLanguageName == PassedLanguageCode)
                {
                    dcc.Add(ci.Name, ci.Name);
                }
            }

            return dcc;
        }

        public static string GetCultureDisplayName(string PassedCultureCode)
        {
            //  Set a culture's display name to the name of the language that it represents.
            string vName = "";
            try
            {
                // If building the culture throws for a code that .NET does not know, the code
                // itself is used as the name.
                CultureInfo ci = new CultureInfo(PassedCultureCode);
                vName = ci.DisplayName;
            }
            catch
            {
                vName = PassedCultureCode ;
            }
            return vName;
        }

        public static Dictionary<string, string> SetLanguageDictionaries()
        {
            // Get culture names for all languages and fill dictionaries to map those cultures to codes, and back.
            dLanguageCode2Name = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            dLanguageName2Code = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            List<string> Codes = null;

            String AppId = Private.appId;
            // The appId is put into the URL without escaping.
            String Url = "http://api.microsofttranslator.com/v2/Http.svc/GetLanguagesForTranslate?appId=" + AppId;

            HttpWebRequest WReq = (HttpWebRequest)WebRequest.Create(Url);
            WebResponse Resp = null;
            try
            {
                Resp = WReq.GetResponse();
                Stream respStream = Resp.GetResponseStream();
                try
                {
                    DataContractSerializer dc = new DataContractSerializer(typeof(List<string>));
                    // The reply is read as an XML-serialized list of codes. A repeated code, or
                    // two codes with the same display name, makes Add throw; the outer catch turns
                    // that into FatalError and leaves both maps partly filled.
                    Codes = (List<string>)dc.ReadObject(respStream);
                    foreach (string Code in Codes)
                    {
                        string Name = GetCultureDisplayName(Code);
                        dLanguageCode2Name.Add(Code, Name);
                        dLanguageName2Code.Add(Name, Code);
                    }
                }
                finally
                {
                    if (respStream != null) respStream.Dispose();
                }
            }
            catch
            {
                // Network, parse and duplicate-key failures all end here, and the flag is the only
                // signal Main sees.
                Private.FatalError = true;
            }
            finally
            {
                if (Resp != null)
                {
                    Resp.Close();
                    Resp = null;
                }
            }

            if (Private.FatalError == true)
                return null;

            return null;
        } // public Dictionary<string, string> SetLanguageDictionaries()

        public static string DetectString(string PassedText)
        {
            // Identify the language of passed text

            string ReturnText = "";
            String AppId = Private.appId;
            // The text is percent-escaped, and null is sent as empty text.
            String Url = "http://api.microsofttranslator.com/v2/Http.svc/Detect?appId=" + AppId + "&text=" + Uri.EscapeDataString(PassedText ?? "") ;

            HttpWebRequest WReq = (HttpWebRequest)WebRequest.Create(Url);
            WebResponse Resp = null;
            try
            {
                Resp = WReq.GetResponse();
                Stream respStream = Resp.GetResponseStream();
                try
                {
                    DataContractSerializer dc = new DataContractSerializer(typeof(string));
                    // The reply is read as an XML-serialized string holding one language code.
                    ReturnText = (string)dc.ReadObject(respStream);
                }
                finally
                {
                    if (respStream != null) respStream.Dispose();
                }
            }
            catch
            {
                Private.FatalError = true;
            }
            finally
            {
                if (Resp != null)
                {
                    Resp.Close();
                    Resp = null;
                }
            }

            // The flag is shared and never reset, so a failure in SetLanguageDictionaries also
            // makes this return empty without using the reply.
            if (Private.FatalError == true)
                return "";

            string LanguageCode = ReturnText;
            // A detected code that is not in the list loaded by SetLanguageDictionaries is named
            // by GetCultureDisplayName, as the codes of that list are.
            string LanguageName = dLanguageCode2Name.ContainsKey(LanguageCode) ? dLanguageCode2Name[LanguageCode] : GetCultureDisplayName(LanguageCode);
            // Example: a reply of "de" whose display name is "German" gives "German = de", the
            // same line format as the language list.
            return LanguageName + " = " + LanguageCode;
         } // DetectString


        public static string TranslateString(string PassedText, string PassedFromLang, string PassedToLang)
        {
            // Translate a passed text from one language to another

        string ReturnText = "";
        String AppId = Private.appId;
        // Only the text is escaped. The from and to codes go in as given, and from is empty in the
        // modes that omit a source language.
        string Url = "http://api.microsofttranslator.com/v2/Http.svc/Translate?appId=" + AppId + "&text=" + Uri.EscapeDataString(PassedText ?? "") + "&from=" + PassedFromLang + "&to=" + PassedToLang;
        HttpWebRequest WReq = (HttpWebRequest)WebRequest.Create(Url);
        WebResponse Resp = null;
        try
        {
            Resp = WReq.GetResponse();
            Stream respStream = Resp.GetResponseStream();
            try
            {
                DataContractSerializer dc = new DataContractSerializer(typeof(string));
                // The reply is read as an XML-serialized string holding the translated text.
                ReturnText = (string)dc.ReadObject(respStream);
            }
            finally
            {
                if (respStream != null) respStream.Dispose();
            }
        }
        catch
        {
            Private.FatalError = true;
        }
        finally
        {
            if (Resp != null)
            {
                Resp.Close();
                Resp = null;
            }
        }

        // An error here or in any earlier call yields an empty translation, which Main reports as
        // an error rather than print or write.
        if (Private.FatalError == true)
            return "";

        return ReturnText;

        } // TranslateString


 	 } // public class Program

   /// <summary>
   /// Process-wide state shared by all service calls: the appId sent with each request, and
   /// FatalError, which starts false and is only ever set to true, so it stays true for the rest of
   /// the run.
   /// </summary>
   public class Private
  	{
  	public static String appId = "YOUR_APP_ID";
  	public static bool FatalError = false;
  	}
