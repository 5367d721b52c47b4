using Xunit;

namespace Tests.core
{
    /// <summary>
    /// The tests that use the process-wide repository client (<c>TeamPlatform</c>) run one after
    /// the other.
    /// </summary>
    [CollectionDefinition(Name)]
    public class RepositoryClientCollection
    {
        public const string Name = "Repository client";
    }
}
