// Stand-in for the Tapjoy SDK's TapjoyEvent: the event object handed to an ITapjoyEvent listener. The
// game only names it in that interface and never creates or sends one, so it has no members.
public class TapjoyEvent
{
}
