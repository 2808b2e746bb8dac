/*
 * Message payloads: a history record's Id and DeviceNo, and an alarm record's Id alone.
 */
namespace Zalvotia.Ics.Gantry.Records.Etos;

public class GantryRecordEto
{
    public Guid Id { get; set; }
    public string DeviceNo { get; set; }
}

public class GantryAlarmRecordEto
{
    public Guid Id { get; set; }
}
