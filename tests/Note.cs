/*
 * Soft-deletable test entity with an optional Tag navigation, used to check filtering and
 * includes.
 */
using Moonlit.Data;

namespace Moonlit.EntityFrameworkCore.Tests;

public class Note : IDeleteableEntity
{
    public int Id { get; set; }

    public string? Title { get; set; }

    public bool IsDeleted { get; set; }

    public Tag? Tag { get; set; }
}
