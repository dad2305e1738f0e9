/*
 * Entity holding only a long key; the CAP configuration maps it to Core_CapMessageHistory.
 */
namespace Moonlit.EntityFrameworkCore.CapMessaging;

public class CapMessageHistory
{
    public long Id { get; set; }
}
