namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Results arrive per slot: one call when a load finishes, one on a conflict and one when a
    /// save finishes.
    /// </summary>
    public interface OnStateLoadedListener
    {
        /// <summary>
        /// Handles the completion of a loaded state.
        /// </summary>
        /// <param name="slot">Slot the loaded state is associated with.</param>
        /// <param name="data">Data associated with the loaded state. This will be null if (and only if)
        ///   success is false.</param>
        void OnStateLoaded(bool success, int slot, byte[] data);

        /// <summary>
        /// Handles a conflict encountered when loading a state. This allows the user to specify
        /// what to do with a conflict. They may return the state they would prefer to save back
        /// from the state conflict resolver.
        /// </summary>
        /// <param name="slot">Slot the conflict occurred on.</param>
        /// <param name="localData">The state associated with the current device.</param>
        /// <param name="serverData">The state we are trying to save back to the server.</param>
        byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);

        /// <summary>
        /// Handles the completion of a saved state. This callback comes through a platform
        /// dependent thread.
        /// </summary>
        /// <param name="slot">Slot the state was saved to.</param>
        void OnStateSaved(bool success, int slot);
    }
}
