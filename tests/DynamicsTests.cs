/*
 * Pins the values of the timing curves, LFOs and keyframe envelopes at chosen times, including the
 * cases before, between and after keys.
 */
using Dynamics;
using Xunit;

public class DynamicsTests
{
    [Fact]
    public void TimingCurvesGiveTheValuesTheirCommentsState()
    {
        var ramp = new LinearInterpolator(0, 4, 0, 1);
        Assert.Equal(0f, ramp.EvalF(0));
        // The ramp over 0 to 4 gives a quarter at 1, and at 5, outside its range, it gives 0
        // rather than 1.
        Assert.Equal(0.25f, ramp.EvalF(1), 4);
        Assert.Equal(0f, ramp.EvalF(5));
        var box = new BoxFunction(2, 3, 0.7f);
        Assert.Equal(0f, box.EvalF(2));
        Assert.Equal(0.7f, box.EvalF(3));
        Assert.True(box.EvalB(2.5f));
        Assert.Equal(0.25f, new TapFunction(8, 2, 1).EvalF(9), 4);

        var sum = new CompositeFunction();
        sum.Functions.Add(new BoxFunction(0, 10, 0.8f));
        sum.Functions.Add(new TapFunction(1, 1, 0.5f));
        // Just past 1 the box adds 0.8 and the tap 0.5, giving 1.3. The clamped composite holds
        // the same function objects and caps that sum at 1.
        Assert.Equal(1.3f, sum.EvalF(1.0001f), 3);
        var clamped = new CompositeFunction(0, 1);
        clamped.Functions.AddRange(sum.Functions);
        Assert.Equal(1f, clamped.EvalF(1.0001f));
        // With no functions the result is the lower bound, 0.1.
        Assert.Equal(0f, new CompositeFunction(0.1f, 1).EvalF(20) - 0.1f, 4);
        Assert.Equal(1, clamped.EvalI(1.0001f));
    }

    [Fact]
    public void LfoShapesSpanTheirAmplitudeOverEachPeriod()
    {
        var square = new LFO(LFOMode.Square, 2, 0, 0.5f, 0);
        Assert.Equal(1f, square.Value(0.5f));
        Assert.Equal(-1f, square.Value(1.5f));
        var triangle = new LFO(LFOMode.Triangle, 2, 0, 0.5f, 0);
        // The triangle climbs from -1 at 0 to 1 near 1 and falls back, so 1.25 and 1.75 give 0.5
        // and -0.5.
        Assert.Equal(-1f, triangle.Value(0), 4);
        Assert.Equal(0f, triangle.Value(0.5f), 4);
        Assert.Equal(1f, triangle.Value(0.999f), 2);
        Assert.Equal(0.5f, triangle.Value(1.25f), 4);
        Assert.Equal(-0.5f, triangle.Value(1.75f), 4);
        Assert.Equal(0.5f, new LFO(LFOMode.Saw, 2, 0, 0.5f, 0).Value(1.5f), 4);
        Assert.Equal(3f, new LFO(LFOMode.Sine, 2, 1, 0.25f, 0).Value(1), 4);
    }

    [Fact]
    public void BoolEnvelopeHoldsTheLastKeyReached()
    {
        var env = new BoolEnvelope(false, 10);
        Assert.False(env.Eval(0));
        env.AddKey(2, true);
        env.AddKey(4, false);
        // Key times count from the 10 given to the constructor. At 11 the start value still holds,
        // the key at 2 has taken effect by 12.5, and the key at 4 by 20.
        Assert.False(env.Eval(11));
        Assert.True(env.Eval(12.5f));
        Assert.False(env.Eval(20));
        var single = new BoolEnvelope(true, 0);
        Assert.True(single.Eval(5));
    }

    [Fact]
    public void EnvelopeInterpolatesBetweenKeysAndHoldsAtTheEnds()
    {
        var env = new Envelope();
        // An empty envelope gives 0, and a single key holds at every time.
        Assert.Equal(0f, env.Evaluate(1));
        env.AddKey(1, 3);
        Assert.Equal(3f, env.Evaluate(0));
        Assert.Equal(3f, env.Evaluate(2));
        env.AddKey(3, 5);
        Assert.Equal(4f, env.Evaluate(2), 4);
        Assert.Equal(5f, env.Evaluate(9));
        var colour = new ColorEnvelope();
        colour.AddKey(0, 2, 0.5f, -1);
        // The single key's components 2 and -1 come back as 1 and 0.
        Assert.Equal(new Microsoft.DirectX.Vector3(1, 0.5f, 0), colour.Evaluate(1));
    }
}
