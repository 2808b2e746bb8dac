/*
 * Message payload for a client device that holds only its Id and DeviceNo.
 */
namespace Zalvotia.Ics.Gantry.Clients.Etos;

public class GantryClientEto
{
    public Guid Id { get; set; }
    public string DeviceNo { get; set; }
}
