/*
 * Implements the ASCII command-and-reply exchange with a PX409 USB transducer over a stream. Each
 * public query writes a command ending in CRLF and reads one or more CRLF-terminated reply lines.
 * It then drains the stream through the '>' prompt before parsing, so the next command starts at
 * its own reply. Setting replies take the form "name = value" and are checked for that shape,
 * throwing DeviceException otherwise. Numbers are parsed with the invariant culture, and range
 * limits are derived from the ENQ reply.
 */
using System;
using System.Text;

namespace Peldenor.Devices.Products.PX409Usb
{
  using System.Globalization;
  using System.IO;

  using Peldenor.Measurements;

  public class PX409UsbProtocol : StreamProtocolBase
  {
    /// <summary>
    /// Marks the end of every reply; ReadToUserPrompt consumes text up to and including it.
    /// </summary>
    protected const string UserPrompt = ">";

    /// <summary>
    /// The invariant culture keeps '.' as the decimal separator when parsing replies and formatting
    /// commands, whatever the machine's regional settings.
    /// </summary>
    private readonly CultureInfo culture = CultureInfo.InvariantCulture;

    public PX409UsbProtocol(Stream stream)
      : base(stream)
    {
    }

    protected CultureInfo Culture
    {
      get { return this.culture; }
    }

    /// <summary>
    /// Virtual, as is ReadTo, so a subclass can change how raw text moves over the stream;
    /// WriteLine, ReadLine and ReadToUserPrompt all route through these two.
    /// </summary>
    public virtual void WriteString(string value)
    {
      this.Stream.WriteString(value, Encoding.ASCII);
    }

    public virtual string ReadTo(string value)
    {
      return this.Stream.ReadTo(value, Encoding.ASCII);
    }

    /// <summary>
    /// Expects exactly three reply lines before the prompt, in this order: name, revision,
    /// configured range.
    /// </summary>
    public EnqResponse ReadEnq()
    {
      this.WriteLine("ENQ");

      var firmwareName = this.ReadLine();

      var firmwareRevision = this.ReadLine();

      var configuredRange = this.ReadLine();

      this.ReadToUserPrompt();

      return new EnqResponse
             {
               FirmwareName = firmwareName,
               FirmwareRevision = firmwareRevision,
               ConfiguredRange = configuredRange
             };
    }

    /// <summary>
    /// The reply is split at the first space only, so "12.34 in-H2O G" yields 12.34 and the unit
    /// "in-H2O G" with its inner space intact.
    /// </summary>
    public double ReadPressure(out string units)
    {
      this.WriteLine("P");

      var measurement = this.ReadLine();

      this.ReadToUserPrompt();

      var split = measurement.Split(new[] { ' ' }, 2);

      units = split[1];

      return double.Parse(split[0], this.Culture);
    }

    /// <summary>
    /// Reuses ENQ: "0 to 100 PSIG" splits into 0, to, 100, PSIG, so index 0 is the low limit here
    /// and index 2 the high one in ReadRangeHigh; the four-piece limit keeps any further unit words
    /// joined in the last piece.
    /// </summary>
    public double ReadRangeLow()
    {
      return double.Parse(
        this.ReadEnq().ConfiguredRange.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries)[0],
        this.Culture);
    }

    public double ReadRangeHigh()
    {
      return double.Parse(
        this.ReadEnq().ConfiguredRange.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries)[2],
        this.Culture);
    }

    public string ReadUnits()
    {
      this.WriteLine("UNITS");

      var units = this.ReadLine();

      this.ReadToUserPrompt();

      // Splits into at most three pieces without dropping empty entries, so "U = in-H2O G" returns
      // "in-H2O G" with its space; the returned text is the key looked up in PX409UsbUom.
      var split = units.Split(new[] { ' ' }, 3);
      if (split.Length != 3 || split[1] != "=" || split[0] != "U")
        throw new DeviceException("Unexpected response.");

      return split[2];
    }

    public int ReadNumberOfDecimalPlaces()
    {
      this.WriteLine("DPLACES");

      var numberOfDecimalPlaces = this.ReadLine();

      this.ReadToUserPrompt();

      // Expects "DP = n"; RemoveEmptyEntries tolerates repeated spaces between the parts.
      var split = numberOfDecimalPlaces.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
      if (split.Length != 3 || split[1] != "=" || split[0] != "DP")
        throw new DeviceException("Unexpected response.");

      return int.Parse(split[2], this.Culture);
    }

    /// <summary>
    /// Returns the text after "R =" unparsed.
    /// </summary>
    public string ReadRange()
    {
      this.WriteLine("RANGE");

      var range = this.ReadLine();

      this.ReadToUserPrompt();

      var split = range.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
      if (split.Length != 3 || split[1] != "=" || split[0] != "R")
        throw new DeviceException("Unexpected response.");

      return split[2];
    }

    public PAResponse ReadProcessAndAmbientTemperature()
    {
      this.WriteLine("PA");

      var measurements = this.ReadLine();

      this.ReadToUserPrompt();

      // The reply is "process, ambient", split at the first comma; the second part is trimmed
      // before parsing.
      var split = measurements.Split(new[] { ',' }, 2);

      var process = double.Parse(split[0], this.Culture);

      var ambient = double.Parse(split[1].Trim(), this.Culture);

      return new PAResponse(process, ambient);
    }

    public int ReadIirFilterValue()
    {
      this.WriteLine("IFILTER");

      var iirFilterValue = this.ReadLine();

      this.ReadToUserPrompt();

      var split = iirFilterValue.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
      if (split.Length != 3 || split[1] != "=" || split[0] != "I")
        throw new DeviceException("Unexpected response.");

      return int.Parse(split[2], this.Culture);
    }

    /// <summary>
    /// Sends e.g. "IFILTER 4" and expects "I = 4" back; returns the value parsed from the device's
    /// reply, not the argument.
    /// </summary>
    public int WriteIirFilterValue(
      int value)
    {
      var command = string.Format(this.Culture, "IFILTER {0}", value);
      this.WriteLine(command);

      var iirFilterValue = this.ReadLine();

      this.ReadToUserPrompt();

      var split = iirFilterValue.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
      if (split.Length != 3 || split[1] != "=" || split[0] != "I")
        throw new DeviceException("Unexpected response.");

      return int.Parse(split[2], this.Culture);
    }

    public int ReadMovingAverageFilterValue()
    {
      this.WriteLine("MFILTER");

      var movingAverageFilterValue = this.ReadLine();

      this.ReadToUserPrompt();

      var split = movingAverageFilterValue.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
      if (split.Length != 3 || split[1] != "=" || split[0] != "M")
        throw new DeviceException("Unexpected response.");

      return int.Parse(split[2], this.Culture);
    }

    /// <summary>
    /// Same exchange as WriteIirFilterValue, with "MFILTER n" and an "M = n" reply.
    /// </summary>
    public int WriteMovingAverageFilterValue(
      int value)
    {
      var command = string.Format(this.Culture, "MFILTER {0}", value);
      this.WriteLine(command);

      var movingAverageFilterValue = this.ReadLine();

      this.ReadToUserPrompt();

      var split = movingAverageFilterValue.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
      if (split.Length != 3 || split[1] != "=" || split[0] != "M")
        throw new DeviceException("Unexpected response.");

      return int.Parse(split[2], this.Culture);
    }

    /// <summary>
    /// Appends CRLF, the same terminator ReadLine waits for in replies.
    /// </summary>
    protected void WriteLine(
      string value)
    {
      this.WriteString(value + "\r\n");
    }

    protected string ReadLine()
    {
      return this.ReadTo("\r\n");
    }

    /// <summary>
    /// The prompt text is returned, but every caller in this class discards it.
    /// </summary>
    protected string ReadToUserPrompt()
    {
      return this.ReadTo(UserPrompt);
    }

    /// <summary>
    /// Holds the three ENQ lines as raw strings, unparsed.
    /// </summary>
    public class EnqResponse
    {
      public string FirmwareName { get; set; }

      public string FirmwareRevision { get; set; }

      public string ConfiguredRange { get; set; }
    }

    /// <summary>
    /// Read-only after construction; ambient is the second comma-separated value of a PA reply.
    /// </summary>
    public class PAResponse
    {
      public PAResponse(
        double process,
        double ambient)
      {
        this.ProcessPressure = process;
        this.AmbientTemperature = ambient;
      }

      public double ProcessPressure { get; private set; }

      public double AmbientTemperature { get; private set; }
    }
  }
}
