// Replacement for Prism.Events: the event aggregator type the panels manager is handed.
namespace Prism.Events
{
    public interface IEventAggregator
    {
    }
}
