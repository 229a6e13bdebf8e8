/*
 * Declares how a handler is given a child handler. There is one variant for downloads and one for
 * uploads, so a parent can pass work to the level below when cascading to children.
 */
namespace ZenmeRex.CloudSyncronizer.CloudDataSyncronizationHandlers
{
    public interface ICloudDataSyncronizationChildHandler<TParent, TDtoEntity, TChildEntity>    where TParent : class
                                                                                                where TDtoEntity : class
                                                                                                where TChildEntity : class
    {
        /// <summary>
        /// The child is a download handler keyed on the same parent, DTO and child-entity types as
        /// this interface.
        /// </summary>
        void SetChildHandler(ICloudDataDownloadHandler<TParent, TDtoEntity, TChildEntity> childHandler);
    }

    /// <summary>
    /// Upload variant with no DTO type parameter, matching ICloudDataUploadHandler, which takes
    /// model data directly.
    /// </summary>
    public interface ICloudDataUploadChildHandler<TParent, TChildEntity>    where TParent : class
                                                                            where TChildEntity : class
    {
        void SetChildHandler(ICloudDataUploadHandler<TParent, TChildEntity> childHandler);
    }
}
