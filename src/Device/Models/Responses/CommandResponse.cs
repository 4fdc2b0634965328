/*
 * Decodes a short command acknowledgement: the first character picks the command, and the second
 * sets Flag when it is '1'. For example, "u1" gives Unlock with Flag true, and "r0" gives Reboot
 * with Flag false.
 */
namespace DeviceProxy.Device.Models.Responses
{
    public class CommandResponse: IResponse
    {
        public CommandResponse(CommandResponseType command, bool flag)
        {
            Command = command;
            Flag = flag;
        }

        public CommandResponseType Command { get; }
        public bool Flag { get; }
        public override string ToString()
        {
            return $"{Command}: {Flag}";
        }

        public static CommandResponse Parse(string str)
        {
            var commandResponseType = CommandResponseType.None;
            // An unlisted first character leaves the type as None instead of failing, so "x1"
            // yields None with Flag true.
            switch (str[0])
            {
                case 'u':
                {
                    commandResponseType = CommandResponseType.Unlock;
                    break;
                }
                case 'r':
                {
                    commandResponseType = CommandResponseType.Reboot;
                    break;
                }
                case 's':
                {
                    commandResponseType = CommandResponseType.SendStatus;
                    break;
                }
                case 'h':
                {
                    commandResponseType = CommandResponseType.Hello;
                    break;
                }
                case 'e':
                {
                    commandResponseType = CommandResponseType.SystemWatchDog;
                    break;
                }
            }
            // Any second character other than '1' means false. Input needs at least two
            // characters; empty or one-character input throws IndexOutOfRangeException.
            return new CommandResponse(commandResponseType, str[1] == '1');

        }
    }
}
