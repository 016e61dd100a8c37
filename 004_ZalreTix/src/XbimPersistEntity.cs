/*
 * Abstract Xbim PersistEntity base whose internal constructor forwards model, capacity and
 * activation flag unchanged.
 */
namespace ZalreTix
{
    public abstract class XbimPersistEntity : Xbim.Common.PersistEntity
    {
        internal XbimPersistEntity(Xbim.Common.IModel entity, int capacity, bool activated) : base(entity, capacity, activated)
        {            
        }

    }
}
