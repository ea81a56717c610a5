using System;

namespace PrireLio
{
    public static class ActionExtensions
    {
        /// <summary>
        /// Runs the action; a null action does nothing.
        /// </summary>
        public static void Execute(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
