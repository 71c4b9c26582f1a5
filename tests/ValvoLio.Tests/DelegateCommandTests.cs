/*
 * Checks, through ICommand, that a plain DelegateCommand, its typed form and one made by
 * FromAsyncHandler run their handler on Execute. It also checks that CanExecute answers from each
 * command's predicate.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Xunit;

namespace ValvoLio.Tests
{
    public class DelegateCommandTests
    {
        [Fact]
        public async Task PlainTypedAndAsyncHandlersRunWhenThePredicateAllows()
        {
            int plainRuns = 0;
            string typedParameter = null;
            var asyncRun = new TaskCompletionSource<int>();
            bool allowed = false;

            ICommand plain = new DelegateCommand(() => plainRuns++, () => allowed);
            ICommand typed = new DelegateCommand<string>(t => typedParameter = t, t => t == "go");
            ICommand async = DelegateCommand.FromAsyncHandler(async () =>
            {
                await Task.Yield();
                asyncRun.SetResult(1);
            });

            Assert.False(plain.CanExecute(null));
            // The predicate is read again at each CanExecute, so flipping the captured flag
            // changes the answer without a new command.
            allowed = true;
            Assert.True(plain.CanExecute(null));
            plain.Execute(null);
            Assert.Equal(1, plainRuns);

            Assert.False(typed.CanExecute("stop"));
            Assert.True(typed.CanExecute("go"));
            typed.Execute("go");
            Assert.Equal("go", typedParameter);

            // Made without a predicate, the async command allows any parameter.
            Assert.True(async.CanExecute(null));
            async.Execute(null);
            // The handler yields before setting its result, so the test waits up to five seconds
            // for it. If the delay finishes first, Assert.Same fails.
            Assert.Same(asyncRun.Task, await Task.WhenAny(asyncRun.Task, Task.Delay(5000)));
        }
    }
}
