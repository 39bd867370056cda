namespace Simple.Net
{
    /// <summary>
    /// FTP响应码
    /// </summary>
    public static class FTPReply
    {
        /// <summary>
        /// Restart marker reply.
        /// </summary>
        public const int CD110 = 110;
        /// <summary>
        /// Service ready in nnn minutes
        /// </summary>
        public const int CD120 = 120;
        /// <summary>
        /// Data connection already open; transfer starting.
        /// </summary>
        public const int CD125 = 125;
        /// <summary>
        /// File status okay; about to open data connection.
        /// </summary>
        public const int CD150 = 150;
        /// <summary>
        /// Command okay.
        /// </summary>
        public const int CD200 = 200;
        /// <summary>
        /// Command not implemented, superfluous at this site. 
        /// </summary>
        public const int CD202 = 202;
        /// <summary>
        /// System status, or system help reply. 
        /// </summary>
        public const int CD211 = 211;
        /// <summary>
        /// Directory status. 
        /// </summary>
        public const int CD212 = 212;
        /// <summary>
        /// File status. 
        /// </summary>
        public const int CD213 = 213;
        /// <summary>
        /// Help message.
        /// </summary>
        public const int CD214 = 214;
        /// <summary>
        /// NAME system type.
        /// </summary>
        public const int CD215 = 215;
        /// <summary>
        /// Service ready for new user.
        /// </summary>
        public const int CD220 = 220;
        /// <summary>
        /// Service closing control connection
        /// </summary>
        public const int CD221 = 221;
        /// <summary>
        /// Data connection open; no transfer in progress.
        /// </summary>
        public const int CD225 = 225;
        /// <summary>
        /// Closing data connection.
        /// </summary>
        public const int CD226 = 226;
        /// <summary>
        /// Entering Passive Mode.
        /// </summary>
        public const int CD227 = 227;
        /// <summary>
        /// User logged in, proceed. 
        /// </summary>
        public const int CD230 = 230;
        /// <summary>
        /// Requested file action okay, completed.
        /// </summary>
        public const int CD250 = 250;
        /// <summary>
        /// "PATHNAME" created. 
        /// </summary>
        public const int CD257 = 257;
        /// <summary>
        /// User name okay, need password. 
        /// </summary>
        public const int CD331 = 331;
        /// <summary>
        /// Need account for login. 
        /// </summary>
        public const int CD332 = 332;
        /// <summary>
        /// Requested file action pending further information
        /// </summary>
        public const int CD350 = 350;
        /// <summary>
        /// Service not available, closing control connection. 
        /// </summary>
        public const int CD421 = 421;
        /// <summary>
        /// Can't open data connection.
        /// </summary>
        public const int CD425 = 425;
        /// <summary>
        /// Connection closed; transfer aborted. 
        /// </summary>
        public const int CD426 = 426;
        /// <summary>
        /// Requested file action not taken. File unavailable (e.g., file busy). 
        /// </summary>
        public const int CD450 = 450;
        /// <summary>
        /// Requested action aborted: local error in processing.
        /// </summary>
        public const int CD451 = 451;
        /// <summary>
        /// Requested action not taken. Insufficient storage space in system.
        /// </summary>
        public const int CD452 = 452;
        /// <summary>
        /// Syntax error; unrecognized command. 
        /// </summary>
        public const int CD500 = 500;
        /// <summary>
        /// Syntax error in parameters or arguments.
        /// </summary>
        public const int CD501 = 501;
        /// <summary>
        /// Command not implemented. 
        /// </summary>
        public const int CD502 = 502;
        /// <summary>
        /// Bad sequence of commands.
        /// </summary>
        public const int CD503 = 503;
        /// <summary>
        /// Command not implemented for that parameter. 
        /// </summary>
        public const int CD504 = 504;
        /// <summary>
        /// Not logged in. 
        /// </summary>
        public const int CD530 = 530;
        /// <summary>
        /// Need account for storing files. 
        /// </summary>
        public const int CD532 = 532;
        /// <summary>
        /// Requested action not taken. File unavailable (e.g., file not found, no access). 
        /// </summary>
        public const int CD550 = 550;
        /// <summary>
        /// Requested action aborted: page type unknown.
        /// </summary>
        public const int CD551 = 551;
        /// <summary>
        /// Requested file action aborted. Exceeded storage allocation (for current directory or dataset). 
        /// </summary>
        public const int CD552 = 552;
        /// <summary>
        /// Requested action not taken. File name not allowed. 
        /// </summary>
        public const int CD553 = 553;
        /// <summary>
        /// Integrity protected reply
        /// </summary>
        public const int CD600 = 600;
    }
}
