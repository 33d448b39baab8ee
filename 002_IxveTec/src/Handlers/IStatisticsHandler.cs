/*
 * Accepts statistics entries one at a time and exposes DispatchStatistics as a separate step with
 * no arguments.
 */
using IxveTec.Models.Data.Statistics;

namespace IxveTec.Handlers
{
    public interface IStatisticsHandler
    {
        void DispatchStatistics();
        void AddStatisticsEntry(BaseStatisticsEntry entry);
    }
}
