/*
 * Checks that the shared MessageHandler singleton offers a message to its processors in the order
 * they were registered, and that a message flagged to be done when processed stops at the first
 * processor that returns true. Recorder writes its name into one shared list, so the list shows
 * the order of calls. The processor list is cleared at the start and at the end, so other tests
 * using the singleton see none of these processors.
 */
using System.Collections.Generic;
using SkySonde_Processor.Messaging;
using Xunit;

namespace SkySonde_Processor.Tests
{
    public class MessageHandlerTests
    {
        /// <summary>
        /// Logs each call under its name and returns a fixed answer, so the test decides which
        /// processors take the message.
        /// </summary>
        private class Recorder : IMessageProcessor
        {
            private readonly string name;
            private readonly bool handles;
            private readonly List<string> calls;

            public Recorder(string name, bool handles, List<string> calls)
            {
                this.name = name;
                this.handles = handles;
                this.calls = calls;
            }

            public bool ProcessMessage(Message message)
            {
                calls.Add(name);
                return handles;
            }
        }

        [Fact]
        public void DoneWhenProcessedStopsAfterTheFirstHandlerThatTakesTheMessage()
        {
            List<string> calls = new List<string>();
            MessageHandler handler = MessageHandler.Instance;
            handler.ClearMessageProcessorList();
            handler.RegisterMessageProcessor(new Recorder("a", false, calls));
            Recorder b = new Recorder("b", true, calls);
            handler.RegisterMessageProcessor(b);
            // b is registered twice, but the expected a, b, c below shows the second registration
            // adds no second call.
            handler.RegisterMessageProcessor(b);
            handler.RegisterMessageProcessor(new Recorder("c", true, calls));

            handler.SendMessage(new Message(MessageCategory.PLOTS_MENU, "x", true));
            Assert.Equal(new[] { "a", "b" }, calls);

            calls.Clear();
            // With the flag false, every processor is offered the message, even after b returns
            // true.
            handler.SendMessage(new Message(MessageCategory.PLOTS_MENU, "x", false));
            Assert.Equal(new[] { "a", "b", "c" }, calls);
            handler.ClearMessageProcessorList();
        }
    }
}
