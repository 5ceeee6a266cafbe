using Xunit;

// The game keeps its state in statics (Awards, StoryManager, AudioManager) and owns one window,
// so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
