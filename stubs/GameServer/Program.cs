class ServerMain { static void Main(){} }
