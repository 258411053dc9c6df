/*
 * Bit flags for collection access; UpdatedContent is ModifyExistingContent (2) plus bit 4, which
 * gives 6.
 */
using System;

// ReSharper disable once CheckNamespace
namespace RankTracker.Ui.Annotations
{
    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        UpdatedContent = ModifyExistingContent | 4
    }
}
