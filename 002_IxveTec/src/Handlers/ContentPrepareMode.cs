/*
 * Obsolete enum of three content preparation modes with fixed values 0 to 2.
 */
using System;

namespace IxveTec.Handlers
{
    [Obsolete]
    public enum ContentPrepareMode
    {
        defaultMode = 0
        ,fromBookmark = 1
        ,fromDataTestId = 2
    }
}
