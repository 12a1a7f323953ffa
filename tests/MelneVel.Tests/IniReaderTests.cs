/*
 * Tests iniReader's lookup against a temp file that each test writes. It expects the value after
 * the prefix on the last matching line, kept whole even when it contains the prefix, and "259"
 * when the file is missing or no line matches.
 */
using System;
using System.IO;
using solviTec;
using Xunit;

namespace MelneVel.Tests
{
    public class IniReaderTests
    {

        String file = Path.GetTempFileName();

        [Fact]
        public void ReturnsTheValueAfterThePrefixOfTheLastMatchingLine()
        {
            File.WriteAllText(file, "[Result]\nResultCode=1\nResultCode=0\n");
            Assert.Equal("0", new iniReader(file).getResult("ResultCode="));
        }

        [Fact]
        public void ReturnsTheValueWholeWhenItHoldsThePrefix()
        {
            File.WriteAllText(file, "Path=C:\\Path=1\\\n");
            Assert.Equal("C:\\Path=1\\", new iniReader(file).getResult("Path="));
        }

        [Fact]
        public void Returns259ForAMissingFileOrNoMatchingLine()
        {
            // The line lacks the "=" of the prefix, so nothing matches.
            File.WriteAllText(file, "ResultCode 0\n");
            Assert.Equal("259", new iniReader(file).getResult("ResultCode="));
            Assert.Equal("259", new iniReader(file + ".missing").getResult("ResultCode="));
        }

    }
}
