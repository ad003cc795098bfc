namespace Bellalix.Models.RegionJoin
{
    /// <summary>
    /// BE is 0, so an unset value defaults to BE, not None.
    /// </summary>
    public enum InfluenceJoin
    {       
        /// <summary>
        /// Bélgica
        /// </summary>
        BE,
        /// <summary>
        /// Luxemburgo
        /// </summary>
        LU,
        None
    }
}
