using Xunit;

namespace App.Tests
{
    /// <summary>Tests that run frames share the engine stand-in's one scene, so they run one at a time.</summary>
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }
}
