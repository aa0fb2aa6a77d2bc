/*
 * Implements IJumper as a two-step jump. Prepare stops the body, puts the actor in the Gimmick
 * action state and optionally snaps it to a position. Jump then applies the launch, and Cancel
 * drops a still-prepared actor to Air.
 */
using UnityEngine;

namespace LansaNo.App.Game.Actor
{
    public class Jumper : MonoBehaviour, IJumper
    {
        void IJumper.Prepare(Vector3? pos)
        {
            var prov = GetComponent<Provider>();
            prov.SetActionStatus(ActionStatus.Gimmick);

            prov.Rigid.velocity = Vector3.zero;
            prov.Rigid.angularVelocity = Vector3.zero;

            if (pos != null)
            {
                prov.Rigid.MovePosition(pos.Value);
            }
        }

        /// <summary>
        /// Does nothing unless the actor is Fine. Velocities are zeroed first, so the
        /// VelocityChange force sets the launch speed to exactly power instead of adding to
        /// leftover motion.
        /// </summary>
        void IJumper.Jump(Vector3 power)
        {
            var prov = GetComponent<Provider>();
            if (!prov.IsFine)
            {
                return;
            }

            prov.Rigid.velocity = Vector3.zero;
            prov.Rigid.angularVelocity = Vector3.zero;
            prov.Rigid.AddForce(power, ForceMode.VelocityChange);
            prov.SetActionStatus(ActionStatus.Jump);
        }

        /// <summary>
        /// Only acts from Gimmick, so once Jump has set the Jump state, Cancel leaves the actor
        /// untouched.
        /// </summary>
        void IJumper.Cancel()
        {
            var prov = GetComponent<Provider>();
            if (prov.GetActionStatus == ActionStatus.Gimmick)
            {
                prov.SetActionStatus(ActionStatus.Air);
            }
        }

        int IJumper.Attr()
        {
            return GetComponent<Provider>().BodySizeAttr();
        }
    }
}
