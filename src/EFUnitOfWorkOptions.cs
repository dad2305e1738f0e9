/*
 * Options class that declares no settings.
 */
namespace Moonlit.EntityFrameworkCore;

public class EFUnitOfWorkOptions
{
}
