/*
 * Tests FileEncoder both through the program's entry point and through its ReadFile and WriteFile
 * methods directly. Each test works in a fresh temp folder and deletes it at the end. RunMain
 * points the working directory and console at that folder and a string buffer. The entry point
 * then reads srce.txt and writes dest.txt there, and the test checks both files and the captured
 * text.
 */
using System;
using Xunit;

namespace Project4Helpers
{
  public class FileEncoderTests
  {
    static string NewFolder()
    {
      // The random name keeps each test's files apart from other runs.
      string dir = System.IO.Path.Combine(
        System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName()
      );
      System.IO.Directory.CreateDirectory(dir);
      return dir;
    }

    // Runs the program's entry point in dir, as `dotnet run` does there, and returns what it printed.
    static string RunMain(string dir)
    {
      string before = System.IO.Directory.GetCurrentDirectory();
      System.IO.TextWriter console = Console.Out;
      System.IO.StringWriter output = new System.IO.StringWriter();
      try
      {
        // The asserts expect srce.txt and dest.txt inside dir, so the entry point's relative file
        // names must resolve against this directory.
        System.IO.Directory.SetCurrentDirectory(dir);
        Console.SetOut(output);
        // The target is null because the entry point is static; the empty array fills its string[]
        // args parameter.
        typeof(FileEncoder).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
      }
      finally
      {
        // Restoring in finally keeps a throwing entry point from leaving later tests with a
        // captured console or a moved working directory.
        Console.SetOut(console);
        System.IO.Directory.SetCurrentDirectory(before);
      }
      return output.ToString();
    }

    [Fact]
    public void MainCopiesSrceToDestAndPrintsEncodedAndDecodedText()
    {
      string dir = NewFolder();
      string srce = System.IO.Path.Combine(dir, "srce.txt");
      string dest = System.IO.Path.Combine(dir, "dest.txt");

      System.IO.File.WriteAllText(srce, "one\ntwo\n");
      string output = RunMain(dir);
      Assert.Equal(System.IO.File.ReadAllBytes(srce), System.IO.File.ReadAllBytes(dest));
      Assert.Contains("Encoded file contents:", output);
      // Base64 of the 8 input bytes takes 12 characters, with one '=' pad.
      Assert.Contains("b25lCnR3bwo=", output);
      Assert.Contains("one\ntwo\n", output);

      // 750 bytes encode to exactly 1000 characters: not shown encoded, still copied.
      System.IO.File.WriteAllText(srce, new string('x', 750));
      output = RunMain(dir);
      Assert.Equal(System.IO.File.ReadAllBytes(srce), System.IO.File.ReadAllBytes(dest));
      Assert.DoesNotContain("Encoded file contents:", output);
      Assert.Contains(new string('x', 750), output);

      // srce.txt locked by a writer: the open fails and dest.txt is kept as it was.
      using (System.IO.File.Open(
        srce, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None
      ))
        RunMain(dir);
      // Still 750 bytes from the previous run, so the locked run neither truncated nor rewrote
      // dest.txt.
      Assert.Equal(750, System.IO.File.ReadAllBytes(dest).Length);

      // No srce.txt: no throw, and dest.txt is left empty.
      System.IO.File.Delete(srce);
      RunMain(dir);
      Assert.Empty(System.IO.File.ReadAllBytes(dest));
      System.IO.Directory.Delete(dir, true);
    }

    [Fact]
    public void ReadFileEncodesTheFileOrGivesEmptyWhenItIsMissing()
    {
      string dir = NewFolder();
      string file = System.IO.Path.Combine(dir, "in.txt");
      System.IO.File.WriteAllText(file, "hello\n");

      Assert.Equal("aGVsbG8K", new FileEncoder().ReadFile(file));
      Assert.Equal("", new FileEncoder().ReadFile(System.IO.Path.Combine(dir, "missing.txt")));
      System.IO.Directory.Delete(dir, true);
    }

    [Fact]
    public void WriteFileDecodesIntoTheFileOrEmptiesItForNull()
    {
      string dir = NewFolder();
      string file = System.IO.Path.Combine(dir, "out.txt");

      Assert.True(new FileEncoder().WriteFile(file, "aGVsbG8K"));
      Assert.Equal("hello\n", System.IO.File.ReadAllText(file));

      // Null returns false but still leaves the file truncated to zero bytes.
      Assert.False(new FileEncoder().WriteFile(file, null));
      Assert.Empty(System.IO.File.ReadAllBytes(file));
      System.IO.Directory.Delete(dir, true);
    }
  }
}
