/*
 * Related entity with no IsDeleted; queries over it are expected to return all its rows.
 */
namespace Moonlit.EntityFrameworkCore.Tests;

public class Tag
{
    public int Id { get; set; }
}
