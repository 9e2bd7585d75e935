using Xunit;

// The Windows Forms tests share one Xvfb screen and the serial/network tests share stand-ins: run classes one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
