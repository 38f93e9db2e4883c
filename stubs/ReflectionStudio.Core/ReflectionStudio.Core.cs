// Stand-in for the ReflectionStudio.Core UI framework: only the members that the PELVEDOR screen calls.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ReflectionStudio.Components.UserControls
{
    /// <summary>
    /// A document that its host creates and hands the parameter dictionary through SetUp.
    /// </summary>
    public class DocumentBase : UserControl
    {
        public virtual void SetUp(Dictionary<string, object> dicParamater)
        {
        }
    }
}

namespace Labs.Filtering
{
    public class FilteringDataGrid : DataGrid
    {
    }
}

namespace ReflectionStudio.Core
{
    public static class PathHelper
    {
        /// <summary>
        /// The folder the application runs from.
        /// </summary>
        public static string ApplicationPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }
    }
}

namespace ReflectionStudio.Core.Events
{
    public static class Tracer
    {
        public static void Error(string message, Exception ex)
        {
            Console.Error.WriteLine(ex.Message + Environment.NewLine + message);
        }
    }
}

namespace ReflectionStudio.Core.Helpers
{
    /// <summary>
    /// Shows the wait cursor on its owner while it lives.
    /// </summary>
    public class LongOperation : IDisposable
    {
        private readonly FrameworkElement owner;

        public LongOperation(FrameworkElement owner, string message)
        {
            this.owner = owner;
            owner.Cursor = Cursors.Wait;
        }

        public void Dispose()
        {
            owner.Cursor = null;
        }
    }
}
