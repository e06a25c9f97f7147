/*
 * Starts LogManager with a stub platform whose LocalPsn is P7, then reads what it logs through
 * log4net's single memory appender. PCCarerInfo joins the psn and its three parts with $ at Info
 * on the PCCarer logger. SystemError logs at Error on System, with or without an exception.
 * SystemInfo formats its arguments and logs at Debug.
 */
using System;
using System.Linq;
using Evvitor.PCCarer.Client.Framework.Interface;
using Evvitor.PCCarer.Client.Framework.Log;
using log4net.Appender;
using log4net.Core;
using Xunit;

namespace Toolkit.Tests
{
    public class LogManagerTests
    {
        class Platform : IPlatform
        {
            public Global Global { get; } = new Global();
        }

        [Fact]
        public void StartedByThePlatformItWritesToThePCCarerAndSystemLoggers()
        {
            var platform = new Platform();
            platform.Global.LocalPsn = "P7";
            var manager = new LogManager();
            manager.Start(platform);
            var memory = log4net.LogManager.GetRepository().GetAppenders().OfType<MemoryAppender>().Single();
            // Clearing drops anything logged during Start, so only the four calls below are
            // compared.
            memory.Clear();
            var error = new InvalidOperationException("bad");

            manager.PCCarerInfo("Orders", "Save", "id=1");
            manager.SystemError("save failed", error);
            manager.SystemError("no exception", null);
            manager.SystemInfo("{0} items", 3);

            var events = memory.GetEvents().Select(e => Tuple.Create(e.LoggerName, e.Level, e.RenderedMessage + e.ExceptionObject?.Message));
            Assert.Equal(new[]
            {
                Tuple.Create("PCCarer", Level.Info, "P7$Orders$Save$id=1"),
                Tuple.Create("System", Level.Error, "save failedbad"),
                Tuple.Create("System", Level.Error, "no exception"),
                Tuple.Create("System", Level.Debug, "3 items"),
            }, events);
        }
    }
}
