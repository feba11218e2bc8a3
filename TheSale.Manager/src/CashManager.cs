/*
 * Keeps the player's cash balance by gathering changes from messages and applying them in Update.
 * A "Sale" result on the conversation-stop message, and Rent and Food amounts on a day change, add
 * to a pending amount. Update folds the pending amount into the total and sends a
 * CashBalanceUpdate to all objects, with the balance both as text and as an int. Day 1 resets the
 * total to the starting cash and sends the update at once.
 */
using System.Collections.Generic;

using Evlalin.Main;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using Evlalin.Dialog;
using Evlalin.Physics;
using Microsoft.Xna.Framework.Input;

namespace TheSale.Manager
{
    public class CashManager : GameObject
    {
        public const string MsgTitle = "StopingConversation";

        public const string ARG_StartingBalance = "";

        private int _cashTotal = 0;
        /// <summary>
        /// Holds changes between Updates, so several messages in one frame give a single broadcast:
        /// two sales add 20 and send one update.
        /// </summary>
        private int _cashToAdd = 0;
        private int _startingCash = 0;

        public CashManager(IEvlalinLayer layer) : base(layer)
        {

        }

        public override void Message(MessageArgs msgArgs)
        {
            base.Message(msgArgs);

            if (msgArgs?.Title == MsgTitle && 
                msgArgs?.Args != null
            )
            {
                // A sale always adds a fixed 10; any other result leaves the balance unchanged.
                if (msgArgs.Args.ContainsKey("Result") &&
                    (string)msgArgs.Args["Result"] == "Sale")
                    _cashToAdd += 10;
            }

            if (msgArgs?.Title == "DayChange" &&
                msgArgs?.Args != null
            )
            {
                // Rent and Food are added as given, so the sign in the message decides whether the
                // balance rises or falls.
                if (msgArgs.Args.ContainsKey("Rent"))
                {
                    var rentToAdd = (int)msgArgs.Args["Rent"];
                    _cashToAdd += rentToAdd;
                }

                if (msgArgs.Args.ContainsKey("Food"))
                {
                    var foodToAdd = (int)msgArgs.Args["Food"];
                    _cashToAdd += foodToAdd;
                }

                if (msgArgs.Args.ContainsKey("Day"))
                {
                    var day = (int)msgArgs.Args["Day"];
                    // The reset runs at once, but Rent or Food from this same message is still
                    // pending and is added on top of the reset total at the next Update.
                    if(day == 1)
                    {
                        _cashTotal = _startingCash;
                        _engine.Disbatch(GetType().Name,
                            "All",
                            "CashBalanceUpdate",
                            new Dictionary<string, object>
                            {
                                { "Balance", _cashTotal.ToString() },
                                { "BalanceInt", _cashTotal }
                            }
                        );
                    }
                }
            }
        }

        public override void Update(UpdateArgs updateArgs)
        {
            base.Update(updateArgs);

            if (_cashToAdd != 0)
            {
                _cashTotal += _cashToAdd;
                _cashToAdd = 0;
                _engine.Disbatch(GetType().Name,
                    "All",
                    "CashBalanceUpdate",
                    new Dictionary<string, object>
                    {
                        { "Balance", _cashTotal.ToString() },
                        { "BalanceInt", _cashTotal }
                    }
                );
            }
        }
    }
}
