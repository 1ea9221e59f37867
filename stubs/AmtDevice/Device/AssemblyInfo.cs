// Stand-in for the AMT firmware: lets the firmware tests look at the device state behind the calls.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Firmware.Tests")]
