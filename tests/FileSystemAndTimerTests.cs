/*
 * Checks that archived files read back intact under backslash and mixed-case names, and that the
 * timer's elapsed time advances only while it runs.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

public class FileSystemTests
{
    [Fact]
    public void ReadsEntriesBackFromTheShiftedArchiveByBackslashAndMixedCaseNames()
    {
        Archive.Use();

        var read = new MemoryStream();
        // Backslashes and capitals still find dir/sub/big.bin.
        FileSystem.FileSystem.GetStream("Dir\\SUB\\Big.bin").CopyTo(read);
        Assert.Equal(Archive.Big, read.ToArray());
        read = new MemoryStream();
        FileSystem.FileSystem.GetStream("SMALL.txt").CopyTo(read);
        Assert.Equal(new byte[] { 1, 2, 3 }, read.ToArray());
    }
}

public class TimerTests
{
    [Fact]
    public void ElapsedGrowsOnlyWhileRunningAndSetTimeSetsItWhilePaused()
    {
        var timer = new MyTimer.Timer();
        timer.start();
        Thread.Sleep(200);
        timer.stop();
        float first = timer.getTime();
        // Wide bounds absorb sleep and scheduling jitter.
        Assert.InRange(first, 0.15f, 0.5f);
        Thread.Sleep(150);
        // While stopped, the time stays exactly the same.
        Assert.Equal(first, timer.getTime());
        timer.start();
        Thread.Sleep(200);
        Assert.InRange(timer.getTime(), first + 0.15f, first + 0.6f);
        timer.stop();
        timer.setTime(5f);
        Assert.Equal(5f, timer.getTime(), 3);
        timer.start();
        // After setTime while stopped, starting again continues from 5.
        Assert.True(timer.getTime() >= 5f);
    }
}
