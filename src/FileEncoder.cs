/*
 * Encodes a file's bytes as a Base64 string and decodes such a string back into a file, sharing
 * one FileStream field that each Open method replaces and each read or write closes. Main encodes
 * srce.txt and prints the Base64 text if it is under 1000 characters. It then writes the decoded
 * bytes to dest.txt and prints them as characters. A missing source yields an empty string, so
 * dest.txt is still created, with no content.
 */
using System;

namespace Project4Helpers
{
  class FileEncoder
  {
    System.IO.FileStream fs = null;

    public bool OpenForRead(string fileName)
    {
      try
      {
        fs = System.IO.File.Open(
          fileName, System.IO.FileMode.Open,
            System.IO.FileAccess.Read, System.IO.FileShare.Read
        );
        return true;
      }
      // Only a missing file counts as empty; any other error (a locked file, say) reaches Main.
      catch (Exception e)
        when (e is System.IO.FileNotFoundException || e is System.IO.DirectoryNotFoundException)
      {
        return false;
      }
    }

    public string ReadFile(string fileName)
    {
      if (OpenForRead(fileName))
      {
        byte[] fileContents = new byte[fs.Length];
        int bytesRead = fs.Read(fileContents, 0, (int)fs.Length);

        string encodedBinary =
            Convert.ToBase64String(
            fileContents, 0, (int)fs.Length
            );
        fs.Close();
        return encodedBinary;
      }
      else
        return "";
    }

    public bool OpenForWrite(string fileName)
    {
      try
      {
        fs = System.IO.File.Open(
          fileName, System.IO.FileMode.Create,
          System.IO.FileAccess.Write
        );
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    public bool WriteFile(string fileName, string EncodedBinary)
    {
      if (OpenForWrite(fileName) && EncodedBinary != null)
      {
        byte[] decodedBytes =
          Convert.FromBase64String(EncodedBinary);
        fs.Write(decodedBytes, 0, decodedBytes.Length);
        fs.Close();
        return true;
      }
      // Reached when opening failed, so fs may hold an earlier, already closed stream, or when the
      // text was null, which leaves the newly created stream open until it is closed here.
      if (fs != null)
        fs.Close();
      return false;
    }

    [STAThread]
    static void Main(string[] args)
    {
      FileEncoder f = new FileEncoder();

      string encodedFile = "";
      try
      {
        encodedFile = f.ReadFile("srce.txt");
      }
      catch (Exception e)
      {
        Console.Write("\n\n  {0}\n\n", e.Message);
        return;
      }

      if (encodedFile.Length < 1000)
        Console.Write(
          "\n  {0}\n\n  {1}\n\n", 
          "Encoded file contents:", encodedFile
        );

      f.WriteFile("dest.txt", encodedFile);

      byte[] decodedFile = Convert.FromBase64String(encodedFile);

      System.Text.StringBuilder sBoutput = new System.Text.StringBuilder();
      // Each byte becomes one char of the same value, so a character stored as several bytes, as
      // in UTF-8, prints as several separate characters.
      foreach (byte b in decodedFile)
        sBoutput.Append((char)b);

      Console.Write("\n{0}\n\n", sBoutput);
    }
  }
}
