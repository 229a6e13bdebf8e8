/*
 * Contract for queueing model saves with an operation type, general syncs and report syncs, plus
 * start and stop.
 */
using Catel.Data;

namespace ZenmeRex.MeasurementSyncronizeService
{
    public interface IDispatcherQueueSingleton
    {
        void EnqueueSave(ModelBase modelBase, OperationTypeEnum transactionType);

        void EnqueueSync();

        void Start();

        void Stop();

        void EnqueueReportSync(ModelBase modelBase);
    }
}
