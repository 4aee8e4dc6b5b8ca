/*
 * Text helpers for Windows paths and URLs: joining segments with single separators, replacing a
 * file extension, deciding whether a path is relative and resolving it against a base directory,
 * and replacing characters that are invalid in file names. Only GetAbsoluteWinPath and
 * GetValidFileName call System.IO.Path; the others work on the strings alone.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Braranex.SDK.CommonsUtils
{
  public static class PathsUtils
  {
    /// <summary>
    /// Backslashes are trimmed from both ends of each segment, blank segments are skipped, and one
    /// '\' joins the rest. A leading double backslash on the first segment is restored, so
    /// `\\srv\`, `\share`, `a\` give `\\srv\share\a`.
    /// </summary>
    public static string CombineWinPath(params string[] Sections)
    {
      if (Sections == null || Sections.Length == 0)
      {
        return string.Empty;
      }

      bool isUncPath = Sections[0] != null && Sections[0].StartsWith("\\\\");
      StringBuilder b = new StringBuilder();

      foreach (string s in Sections)
      {
        if (s == null || s.Trim().Length == 0)
        {
          continue;
        }

        b.AppendFormat("{0}\\", s.Trim(new char[] { '\\' }));

      }

      return ((isUncPath) ? "\\\\" : "") + b.ToString().TrimEnd(new char[] { '\\' });
    }

    /// <summary>
    /// Backslashes become '/' and each segment is followed by '/'. One pass then drops every space,
    /// tab and line break, even inside segments, and collapses repeated slashes except right after
    /// ':'.
    /// </summary>
    public static string CombineUrl(params string[] Sections)
    {
      if (Sections == null || Sections.Length == 0)
      {
        return string.Empty;
      }

      StringBuilder b = new StringBuilder();

      foreach (string s in Sections)
      {
        if (s == null || s.Trim().Length == 0)
        {
          continue;
        }

        b.AppendFormat("{0}/", s.Replace("\\", "/"));
      }

      char[] uri = b.ToString().ToCharArray();
      StringBuilder newUri = new StringBuilder();

      bool protocolFound = false;
      bool lastCharWasSeparator = false;

      for (int i = 0; i <= uri.GetUpperBound(0); i++)
      {
        char c = uri[i];
        switch (c)
        {
          case '\t':
          case '\n':
          case '\r':
          case ' ':
            continue;
          case ':':
            protocolFound = true;
            newUri.Append(c);
            continue;
          case '/':
            if (protocolFound == false && lastCharWasSeparator == true)
            {
              continue;
            }

            lastCharWasSeparator = true;
            newUri.Append(c);
            continue;
        }

        protocolFound = false;
        lastCharWasSeparator = false;
        newUri.Append(c);
      }

      string nextUri = newUri.ToString();
      //*** Remove additional slashes at the end.
      if (nextUri.EndsWith("://") == false)
      {
        nextUri = nextUri.TrimEnd(new char[] { '/' });
      }

      return nextUri;
    }

    /// <summary>
    /// Null arguments count as empty. Only a dot after the last '/' or '\' starts an extension, so
    /// "a.b/c" is returned unchanged. The old extension and its dot are replaced, so newExtension
    /// should include its own dot: "a/b.txt" with ".xml" gives "a/b.xml".
    /// </summary>
    public static string ChangeFileExtensionFromUri(string uri, string newExtension)
    {
      if (uri == null)
      {
        uri = string.Empty;
      }

      if (newExtension == null)
      {
        newExtension = string.Empty;
      }

      int index = uri.LastIndexOf('.');

      if (index == -1 || index < uri.LastIndexOfAny(new char[] { '/', '\\' }))
      {
        return uri;
      }
      else
      {
        return uri.Substring(0, uri.Length - (uri.Length - index)) + newExtension;
      }

    }

    /// <summary>
    /// The checks run in order. Text shorter than two characters is not relative, and a leading '.'
    /// is. UNC or "//" starts are not, nor is any ':' after the first character. Then a '\' or '/'
    /// followed by a letter or digit counts as relative, as does a leading letter or digit. So
    /// "C:\x" is false while "dir\file" and "\dir" are true.
    /// </summary>
    public static bool IsRelative(string path)
    {
      path = path.NotNull().Trim();

      if (path.Length < 2)
      {
        return false;
      }

      char[] chArray = path.ToCharArray();
      if (chArray[0] == '.')
      {
        return true;
      }

      if (path.StartsWith("\\\\"))
      {
        return false;
      }

      if (path.StartsWith("//"))
      {
        return false;
      }

      if (path.IndexOf(":") > 0)
      {
        return false;
      }

      if (chArray[0] == '\\' && char.IsLetterOrDigit(chArray[1]))
      {
        return true;
      }

      if (chArray[0] == '/' && char.IsLetterOrDigit(chArray[1]))
      {
        return true;
      }

      if (char.IsLetterOrDigit(chArray[0]))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// An absolute path is returned without normalizing. A relative one is joined to the trimmed
    /// base and resolved by Path.GetFullPath, so base "C:\data" with "..\x" gives "C:\x".
    /// </summary>
    public static string GetAbsoluteWinPath(string baseDirectoryPath, string path)
    {
      if (baseDirectoryPath.IsEmpty())
      {
        throw new ArgumentException("The parameter 'baseDirectoryPath' cannot be null");
      }

      if (!IsRelative(path))
      {
        return path;
      }

      string fullName = Path.Combine(baseDirectoryPath.Trim().TrimEnd(@"\", StringComparison.CurrentCultureIgnoreCase), path.TrimStart(@"\", StringComparison.CurrentCultureIgnoreCase));
      return Path.GetFullPath(fullName);
    }

    public static string GetValidFileName(string fileName, string replacementString)
    {
      // Each character listed by Path.GetInvalidFileNameChars is replaced by the whole
      // replacementString, which may be longer than one character or empty; a null fileName
      // throws.
      char[] invalidChars = Path.GetInvalidFileNameChars();
      StringBuilder sb = new StringBuilder();

      foreach (char c in fileName.ToCharArray())
      {

        bool isValid = true;
        foreach (char ic in invalidChars)
        {
          if (c == ic)
          {
            isValid = false;
            break;
          }
        }

        if (isValid)
        {
          sb.Append(c);
          continue;
        }

        sb.Append(replacementString);

      }

      return sb.ToString();

    }

  }
}
