namespace CynoRex.Core.Repositories
{
    /// <summary>
    /// Where a platform keeps the assignments of things to totes; resolved through
    /// DependencyService.
    /// </summary>
    public interface IAssignmentRepo
    {
    }
}
