/*
 * Entity holding only a long key; the CAP configuration maps it to the Core_CapMessage table.
 */
namespace Moonlit.EntityFrameworkCore.CapMessaging;

public class CapMessage
{
    public long Id { get; set; }
}
