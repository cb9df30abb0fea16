using UnityEngine;

// The shell's flight for AttackActionMgr: a throw under constant pull that lands on the target.
public partial class AttackActionMgr
{
    // Downward pull on the shell (the shell's Rigidbody takes no gravity of its own).
    private const float ShellGravity = 19.62f;

    /// <summary>
    /// From the current shell position to the bomb point of the goal building (or the turtle). The
    /// flight lasts vertical seconds; flyTime is when it tops out.
    /// </summary>
    private void CalculateTrajactory(out Vector3 goalWorldPosition, out Vector3 force, out Vector3 velocity, out float flyTime, out float vertical)
    {
        var attackCtrl = AttackController.Instance;
        Vector3 goalLocal = attackCtrl.attackResultData.IsTurtleDefend ? Turtle.attckPosition : Island.GetBombConfig(attackCtrl.currentIslandData.islandId, attackCtrl.GoalBuildingIndex);
        goalWorldPosition = transform.TransformPoint(goalLocal);
        Vector3 start = _currentShell.transform.position;
        // For example 24 units away give a 2 s flight; the time stays within 1.2 to 2.5 s.
        vertical = Mathf.Clamp(Vector3.Distance(start, goalWorldPosition) / 12f, 1.2f, 2.5f);
        force = Vector3.down * ShellGravity;
        velocity = (goalWorldPosition - start - 0.5f * force * vertical * vertical) / vertical;
        flyTime = Mathf.Clamp(velocity.y / ShellGravity, 0f, vertical);
    }
}
