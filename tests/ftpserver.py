# The tests' FTP server: pyftpdlib on 127.0.0.1, letting APPE follow REST (a resumed upload),
# as servers such as vsftpd do, and refusing REST to the user "norest", as servers without resume
# do.  Arguments: port user password folder.
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class Handler(FTPHandler):
    def ftp_APPE(self, file):
        self._restart_position = 0
        return FTPHandler.ftp_APPE(self, file)

    def ftp_REST(self, line):
        if self.username == "norest":
            return self.respond("502 Command not implemented.")
        return FTPHandler.ftp_REST(self, line)


port, user, password, folder = sys.argv[1:5]
Handler.authorizer = DummyAuthorizer()
Handler.authorizer.add_user(user, password, folder, perm="elradfmwMT")
Handler.authorizer.add_user("norest", password, folder, perm="elradfmwMT")
FTPServer(("127.0.0.1", int(port)), Handler).serve_forever()
