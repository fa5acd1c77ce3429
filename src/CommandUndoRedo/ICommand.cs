/*
 * Declares paired Execute and UnExecute operations that every command class must implement.
 */
namespace CommandUndoRedo {
    public interface ICommand {
        void Execute();
        void UnExecute();
    }
}
