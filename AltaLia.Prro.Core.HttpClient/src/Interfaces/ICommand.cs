namespace AltaLia.Prro.Core.HttpClient.Interfaces
{
    /// <summary>
    /// A command whose answer is decoded into <typeparamref name="T"/>.
    /// </summary>
    public interface ICommand<T> : IPrroCommand
    {
        /// <summary>
        /// Decodes the answer set by <see cref="IPrroCommand.SetAnswer"/>.
        /// </summary>
        T GetAnswer();
    }
}
