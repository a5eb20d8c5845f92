using Xunit;

namespace zaldaria.Tests
{
	public class StartupTests
	{
		[Fact]
		public void Placeholder() { Assert.True(true); }
	}
}
