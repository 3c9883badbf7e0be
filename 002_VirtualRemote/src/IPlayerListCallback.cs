/*
 * Callback for updating a player by id or adding a new player.
 */
using System;

namespace VirtualRemote
{
    interface IPlayerListCallback
    {
        void UpdatePlayer(Guid id, string name, int keypad, int score);
        bool AddPlayer(string name, int keypad, int score);
    }
}
