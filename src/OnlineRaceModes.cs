/// <summary>
/// The item race played online.
/// </summary>
internal class OnlinePropMode : PropRaceMode
{
}

/// <summary>
/// The timing race played online.
/// </summary>
internal class OnlineTimingMode : TimingRaceMode
{
}
