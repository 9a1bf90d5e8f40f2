using System;
using System.IO;
using System.Reflection;
using Xunit;

public class SortTests
{
    static string Run(string input)
    {
        MethodInfo main = Assembly.Load("Sort").GetType("Solution").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
        TextReader oldIn = Console.In;
        TextWriter oldOut = Console.Out;
        StringWriter output = new StringWriter();
        try
        {
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            main.Invoke(null, new object[] { new string[0] });
        }
        finally
        {
            Console.SetIn(oldIn);
            Console.SetOut(oldOut);
        }
        return output.ToString().Replace("\r", "");
    }

    [Fact]
    public void SortCounts()
    {
        // silly sort tries 3 first (2 checks inside, 1 on the whole), then 1 (2 inside, 2 on the
        // whole); bubble sort makes two passes of two; merge sort 1 + 2.
        Assert.Equal("6\n4\n3\n", Run("3\n3 1 2\n"));
    }

    [Fact]
    public void SillySortIsSkippedFromTenItems()
    {
        Assert.Equal("-1\n9\n15\n", Run("10\n0 1 2 3 4 5 6 7 8 9\n"));
    }
}
